/*
 * Mirrors the user's progress and per-universe records into cloud preference values and merges
 * them back into the local saves. SaveToCloud copies local values out and triggers a cloud save.
 * CheckIfLoadFromCLoud runs after a cloud load and overwrites local data only when the cloud copy
 * shows more games and more playing time. Universe records sit in a list keyed by ID, created for
 * every known universe at construction and on demand afterwards.
 */
using Cores.Saves;
using Menus;
using CloudOnce;
using System.Collections.Generic;

using UnityEngine;

using Universes;

namespace Cores.Socials
{
	public class CloudSave
	{
		/// <summary>
		/// Each field is bound to a fixed cloud key. Highest fields keep the larger value when
		/// local and cloud copies merge, and Latest fields keep the most recent one.
		/// </summary>
		public CloudOnce.CloudPrefs.CloudCurrencyInt Coin;
		public CloudOnce.CloudPrefs.CloudFloat PlayingTime;
		public CloudOnce.CloudPrefs.CloudInt NumberGame;
		public CloudOnce.CloudPrefs.CloudBool AppRated;
		public CloudOnce.CloudPrefs.CloudInt AskToRateApp;

		public CloudOnce.CloudPrefs.CloudString LastUniversePlayed;
		public List<UniverseCloudSave> universes;

		/// <summary>
		/// Searches the list linearly by ID. On a miss it appends and returns a fresh entry with
		/// default values, so the result is never null.
		/// </summary>
		public UniverseCloudSave GetUniverseCloudSave(int _universe)
		{
			foreach (UniverseCloudSave universeCloudSave in universes)
			{
				if (universeCloudSave.ID == _universe)
				{
					return universeCloudSave;
				}
			}

			UniverseCloudSave newUniverseCloudSave = new UniverseCloudSave(_universe);
			universes.Add(newUniverseCloudSave);

			return newUniverseCloudSave;
		}

		public CloudSave()
		{
			Coin = new CloudOnce.CloudPrefs.CloudCurrencyInt("Coin", 0, false);
			PlayingTime = new CloudOnce.CloudPrefs.CloudFloat("PlayingTime", PersistenceType.Highest, 0f);
			NumberGame = new CloudOnce.CloudPrefs.CloudInt("NumberGame", PersistenceType.Highest, 0);
			AppRated = new CloudOnce.CloudPrefs.CloudBool("AppRated", PersistenceType.Latest, false);
			AskToRateApp = new CloudOnce.CloudPrefs.CloudInt("AskToRateApp", PersistenceType.Highest, 0);

			LastUniversePlayed = new CloudOnce.CloudPrefs.CloudString("LastUniversePlayed", PersistenceType.Latest, "");
			universes = new List<UniverseCloudSave>();
			// UniverseList must be available when a CloudSave is built.
			foreach (Universes.Data u in UniverseList.Instance.List)
			{
				universes.Add(new UniverseCloudSave(u.ID));
			}
		}

		public void CheckIfLoadFromCLoud()
		{
			// When the local saves are not ready, this method registers itself as
			// Saves.Manager.CloudCallback and returns without comparing anything.
			if (!Saves.Manager.Initialized)
			{
				Saves.Manager.CloudCallback = CheckIfLoadFromCLoud;
				return;
			}

			// Both counts must be strictly greater. Cloud values of 12 games and 300 time against
			// local values of 10 and 200 pull from the cloud, while 12 games with 150 keeps the
			// local data.
			if (NumberGame.Value > Saves.Manager.SaveUser.NumberGame && PlayingTime.Value > Saves.Manager.SaveUser.PlayingTime)
			{
				Saves.Manager.SaveUser.SetCoin(Coin.Value);
				Saves.Manager.SaveUser.SetPlayingTime(PlayingTime.Value);
				Saves.Manager.SaveUser.SetNumberGame(NumberGame.Value);
				Saves.Manager.SaveUser.SetAppRated(AppRated.Value);
				Saves.Manager.SaveUser.SetAskToRateApp(AskToRateApp.Value);

				// UNIVERSES
				Saves.Manager.SaveUniverse.SetLastUniversePlayed(LastUniversePlayed.Value);
				foreach (Universes.Data u in UniverseList.Instance.List)
				{
					Saves.Universe.UniverseSave universeSave = Saves.Manager.SaveUniverse.GetUniverseSave(u.ID);
					UniverseCloudSave universeCloudSave = GetUniverseCloudSave(u.ID);

					universeSave.SetUnlocked(universeCloudSave.Unlocked.Value);
					universeSave.SetBestScore(universeCloudSave.BestScore.Value);
					universeSave.SetFoodAte(universeCloudSave.FoodAte.Value);
				}

				// Display to player
				Core.Instance.UpdateList();
				// Resets the selected item and sets the wallet to the new coin total before both
				// saves are written to disk.
				Switch.ResetItemSelected();
				Wallet.SetCoin(Saves.Manager.SaveUser.Coin, false);

				Saves.Manager.SaveUser.Save();
				Saves.Manager.SaveUniverse.Save();
			}
		}

		public void SaveToCloud()
		{
			Coin.Value = Saves.Manager.SaveUser.Coin;
			PlayingTime.Value = Saves.Manager.SaveUser.PlayingTime;
			NumberGame.Value = Saves.Manager.SaveUser.NumberGame;
			AppRated.Value = Saves.Manager.SaveUser.AppRated;
			AskToRateApp.Value = Saves.Manager.SaveUser.AskToRateApp;

			// Universes
			LastUniversePlayed.Value = Saves.Manager.SaveUniverse.LastUniversePlayed;

			// Iterates over the local universes, so a local ID missing from the cloud list gets a
			// new cloud entry through GetUniverseCloudSave.
			foreach (Saves.Universe.UniverseSave universeSave in Saves.Manager.SaveUniverse.Universes)
			{
				UniverseCloudSave universeCloudSave = GetUniverseCloudSave(universeSave.ID);
				universeCloudSave.Unlocked.Value = universeSave.Unlocked;
				universeCloudSave.BestScore.Value = universeSave.BestScore;
				universeCloudSave.FoodAte.Value = universeSave.FoodAte;
			}

			Cloud.Storage.Save();
		}

		public class UniverseCloudSave
		{
			public int ID;
			public CloudOnce.CloudPrefs.CloudBool Unlocked;
			public CloudOnce.CloudPrefs.CloudInt BestScore;
			public CloudOnce.CloudPrefs.CloudInt FoodAte;

			public UniverseCloudSave(int _ID)
			{
				ID = _ID;
				// Keys combine the field name and the ID; universe 3 stores "Unlocked_3",
				// "BestScore_3" and "FoodAte_3".
				Unlocked = new CloudOnce.CloudPrefs.CloudBool("Unlocked_" + _ID, PersistenceType.Latest, false);
				BestScore = new CloudOnce.CloudPrefs.CloudInt("BestScore_" + _ID, PersistenceType.Highest, 0);
				FoodAte = new CloudOnce.CloudPrefs.CloudInt("FoodAte_" + _ID, PersistenceType.Highest, 0);
			}
		}
	}
}
