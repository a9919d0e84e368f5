/*
 * PlayerPrefs accessors for the coin total (key "CoreScore"), playing time, game count and last
 * egg; CopyToNewSaveSystem copies all four into the new User. The Add methods read the current
 * value and write back the sum, saving every time. LastEgg defaults to -5, matching the new User's
 * default.
 */
using UnityEngine;

namespace Cores.Saves.OldSaves
{
	public class User
	{
		public static void CopyToNewSaveSystem(Cores.Saves.User _user)
		{
			_user.SetCoin(GetCoreScore());
			_user.SetPlayingTime(GetPlayingTime());
			_user.SetNumberGame(GetNumberGame());
			_user.SetLastEgg(GetLastEgg());
		}

		public static void SetCoreScore(int _value)
		{
			PlayerPrefs.SetInt("CoreScore", _value);
			PlayerPrefs.Save();
		}
		public static int GetCoreScore()
		{
			return PlayerPrefs.GetInt("CoreScore", 0);
		}

		public static void AddPlayingTime(float _value)
		{
			PlayerPrefs.SetFloat("PlayingTime", GetPlayingTime() + _value);
			PlayerPrefs.Save();
		}
		public static void SetPlayingTime(float _value)
		{
			PlayerPrefs.SetFloat("PlayingTime", _value);
			PlayerPrefs.Save();
		}
		public static float GetPlayingTime()
		{
			return PlayerPrefs.GetFloat("PlayingTime", 0);
		}

		public static void AddNumberGame()
		{
			PlayerPrefs.SetInt("NumberGame", GetNumberGame() + 1);
			PlayerPrefs.Save();
		}
		public static void SetNumberGame(int _value)
		{
			PlayerPrefs.SetInt("NumberGame", _value);
			PlayerPrefs.Save();
		}
		public static int GetNumberGame()
		{
			return PlayerPrefs.GetInt("NumberGame", 0);
		}
		public static void SetLastEgg()
		{
			// Stamps the current game count read straight from the "NumberGame" key, so the
			// difference from GetNumberGame counts the games played since.
			PlayerPrefs.SetInt("LastEgg", PlayerPrefs.GetInt("NumberGame", 0));
			PlayerPrefs.Save();
		}
		public static int GetLastEgg()
		{
			return PlayerPrefs.GetInt("LastEgg", -5);
		}
	}
}
