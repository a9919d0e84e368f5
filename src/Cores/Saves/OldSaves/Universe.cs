/*
 * PlayerPrefs accessors for the last played universe name and for each universe's unlock flag and
 * best score. CopyToNewSaveSystem clears the new save's list and rebuilds one entry per universe
 * in UniverseList.Instance, so an old key for an id not in that list is not carried over. Missing
 * keys migrate as locked with score 0.
 */
using UnityEngine;

namespace Cores.Saves.OldSaves
{
	public class Universe
	{
		public static void CopyToNewSaveSystem(Cores.Saves.Universe _universe)
		{
			_universe.SetLastUniversePlayed(GetLastUniverseName(""));

			_universe.Universes.Clear();
			foreach(Universes.Data _oldUniverse in Universes.UniverseList.Instance.List)
			{
				Cores.Saves.Universe.UniverseSave _save = new Cores.Saves.Universe.UniverseSave(_oldUniverse.ID);
				_save.SetUnlocked(GetUniverseUnlocked(_oldUniverse.ID));
				_save.SetBestScore(GetUniverseBestScore(_oldUniverse.ID));

				_universe.Universes.Add(_save);
			}
		}

		public static void SetLastUniverseName(string _value)
		{
			PlayerPrefs.SetString("LastUniverseName", _value);
			PlayerPrefs.Save();
		}
		public static string GetLastUniverseName(string _valueDefault)
		{
			return PlayerPrefs.GetString("LastUniverseName", _valueDefault);
		}

		public static void SetUniverseUnlocked(int _universe, bool _value)
		{
			// Format "000" pads the id to at least three digits: id 7 gives key
			// "Universe007Unlocked", while 1234 stays "1234".
			PlayerPrefs.SetInt("Universe" + _universe.ToString("000") + "Unlocked", (_value ? 1 : 0));
			PlayerPrefs.Save();
		}
		public static bool GetUniverseUnlocked(int _universe)
		{
			return (PlayerPrefs.GetInt("Universe" + _universe.ToString("000") + "Unlocked", 0) == 1);
		}
		public static void SetUniverseBestScore(int _universe, int _value)
		{
			PlayerPrefs.SetInt("Universe" + _universe.ToString("000") + "BestScore", _value);
			PlayerPrefs.Save();
		}
		public static int GetUniverseBestScore(int _universe)
		{
			return PlayerPrefs.GetInt("Universe" + _universe.ToString("000") + "BestScore", 0);
		}
	}
}
