/*
 * Reads and writes the settings stored under separate PlayerPrefs keys, saving after every write.
 * CopyToNewSaveSystem moves version, vibration, sound, music, language detection and language into
 * the serialized Setting; the decor flag is not copied.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLanguages;

namespace Cores.Saves.OldSaves
{
	public class Setting
	{
		public static void CopyToNewSaveSystem(Cores.Saves.Setting _setting)
		{
			// Passing true as the default makes a key that was never written migrate as enabled.
			// For language detection this marks the language as already detected in the new
			// Setting.
			_setting.SetVersion(GetVersion());
			_setting.SetVibratorEnabled(GetVibratorEnable(true));
			_setting.SetSoundEnabled(GetSoundEnable(true));
			_setting.SetMusicEnabled(GetMusicEnable(true));

			_setting.SetLanguageDetected(GetLanguageDetection(true));
			_setting.SetLanguage(GetLanguage());
		}

		public static void SetVersion(string _value)
		{
			PlayerPrefs.SetString("AppVersion", _value);
			PlayerPrefs.Save();
		}
		public static string GetVersion()
		{
			return PlayerPrefs.GetString("AppVersion", "0.0.0");
		}
		public static void SetVibratorEnable(bool _value)
		{
			PlayerPrefs.SetInt("SettingsVibratorEnable", (_value ? 1 : 0));
			PlayerPrefs.Save();
		}
		public static bool GetVibratorEnable(bool _valueDefault)
		{
			// Booleans are stored as 1 or 0, and any stored value other than 1 reads as false.
			return (PlayerPrefs.GetInt("SettingsVibratorEnable", (_valueDefault ? 1 : 0)) == 1);
		}
		public static void SetSoundEnable(bool _value)
		{
			PlayerPrefs.SetInt("SettingsSoundEnable", (_value ? 1 : 0));
			PlayerPrefs.Save();
		}
		public static bool GetSoundEnable(bool _valueDefault)
		{
			return (PlayerPrefs.GetInt("SettingsSoundEnable", (_valueDefault ? 1 : 0)) == 1);
		}
		public static void SetMusicEnable(bool _value)
		{
			PlayerPrefs.SetInt("SettingsMusicEnable", (_value ? 1 : 0));
			PlayerPrefs.Save();
		}
		public static bool GetMusicEnable(bool _valueDefault)
		{
			return (PlayerPrefs.GetInt("SettingsMusicEnable", (_valueDefault ? 1 : 0)) == 1);
		}
		public static void SetDecorEnable(bool _value)
		{
			PlayerPrefs.SetInt("SettingsDecorEnable", (_value ? 1 : 0));
			PlayerPrefs.Save();
		}
		public static bool GetDecorEnable(bool _valueDefault)
		{
			return (PlayerPrefs.GetInt("SettingsDecorEnable", (_valueDefault ? 1 : 0)) == 1);
		}
		public static void SetLanguageDetection(bool _value)
		{
			PlayerPrefs.SetInt("SettingsLanguageDetection", (_value ? 1 : 0));
			PlayerPrefs.Save();
		}
		public static bool GetLanguageDetection(bool _valueDefault)
		{
			return (PlayerPrefs.GetInt("SettingsLanguageDetection", (_valueDefault ? 1 : 0)) == 1);
		}
		public static void SetLanguage(Language _langue)
		{
			PlayerPrefs.SetString("SettingsLanguage", _langue.Name);
			PlayerPrefs.Save();
		}
		public static Language GetLanguage()
		{
			// An empty or unmatched stored name falls back to the first entry of
			// LanguageList.List, which must therefore be non-empty.
			string _language = PlayerPrefs.GetString("SettingsLanguage", "");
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
	}
}
