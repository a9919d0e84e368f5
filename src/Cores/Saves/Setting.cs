/*
 * Persisted settings. The language lives as a Language object in b_language but is serialized by
 * name in language. OnBeforeSave copies the name out before writing, and OnAfterLoad resolves it
 * back, falling back to the first list entry. SetLanguage changes only b_language, so the stored
 * name catches up on the next save.
 */
using SmartLanguages;
using SmartUnity;
using SmartUnity.Saves;
using System;
using UnityEngine;

namespace Cores.Saves
{
	public class Setting : Data<Setting>
	{
		[SerializeField] string version = "0.0.0";

		[SerializeField] bool vibratorEnabled = true;
		[SerializeField] bool soundEnabled = true;
		[SerializeField] bool musicEnabled = true;

		[SerializeField] bool languageDetected = false;
		[SerializeField] string language = "";
		/// <summary>
		/// This initializer indexes LanguageList.List when the object is constructed, so the list
		/// must already hold an entry.
		/// </summary>
		Language b_language = LanguageList.List[0];

		protected override void OnBeforeSave()
		{
			language = b_language.Name;
		}
		protected override void OnAfterLoad()
		{
			b_language = LanguageFromString(language);

			// Detection runs only until languageDetected is set, so a language chosen later is not
			// overwritten on later loads.
			if(!languageDetected)
				DetectLanguage();
		}

		public string Version => version;
		public void SetVersion(string _value)
		{
			version = _value;
		}

		public bool VibratorEnabled => vibratorEnabled;
		public void SetVibratorEnabled(bool _value)
		{
			vibratorEnabled = _value;
		}

		public bool SoundEnabled => soundEnabled;
		public void SetSoundEnabled(bool _value)
		{
			soundEnabled = _value;
		}

		public bool MusicEnabled => musicEnabled;
		public void SetMusicEnabled(bool _value)
		{
			musicEnabled = _value;
		}

		public bool LanguageDetected => languageDetected;
		public void SetLanguageDetected(bool _value)
		{
			languageDetected = _value;
		}

		public Language Language => b_language;
		public void SetLanguage(Language _language)
		{
			b_language = _language;
		}

		Language LanguageFromString(string _language)
		{
			if(_language != "")
			{
				foreach(Language _localLanguage in LanguageList.List)
				{
					if(_localLanguage.Name == _language)
						return _localLanguage;
				}
			}
			return LanguageList.List[0];
		}
		void DetectLanguage()
		{
			b_language = LanguageList.List[0];
			foreach(Language _language in LanguageList.List)
			{
				// The first enabled language whose SystemLanguages contains the device language
				// wins; if none matches, the first list entry stays. The flag is set in both
				// cases.
				if(_language.Enabled && Array.IndexOf(_language.SystemLanguages, Application.systemLanguage) != -1)
				{
					b_language = _language;
					break;
				}
			}
			languageDetected = true;
		}
	}
}
