/*
 * Owns the three persisted save objects (settings, universe progress and user) and is instantiated
 * before the first scene loads. Start loads each object under a fixed name, marks the saves
 * initialized, fires CloudCallback and runs the app version check. It then updates the session
 * statistics and saves the user. OnDestroy saves all three objects, and ResetSave deletes each one
 * and reloads a fresh copy.
 */
using System;
using UnityEngine;
using SmartUnity;
using SmartUnity.Saves;
using Sirenix.OdinInspector;

namespace Cores.Saves
{
	[ExecutionOrder(-3000)]
	public class Manager : Singleton<Manager>
	{
		[ShowInInspector] private static Setting saveSetting = null;
		[ShowInInspector] private static Universe saveUniverse = null;
		[ShowInInspector] private static User saveUser = null;

		private static bool initialized = false;
		public static System.Action CloudCallback = null;

		public static Setting SaveSetting => saveSetting;
		public static Universe SaveUniverse => saveUniverse;
		public static User SaveUser => saveUser;
		public static bool Initialized => initialized;

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)] static void OnBeforeSceneLoad() { Instantiate(); }

		void Start()
		{
			// Load Data
			saveSetting = Data<Setting>.Create("DefaultSetting");
			saveSetting.Load();
			saveUniverse = Data<Universe>.Create("DefaultUniverse");
			saveUniverse.Load();
			saveUser = Data<User>.Create("DefaultUser");
			saveUser.Load();

			initialized = true;
			// CloudCallback runs only if it was assigned before Start. Code that assigns it later
			// should check Initialized instead.
			if(CloudCallback != null) 
				CloudCallback();
			
			Settings.AppVersion.Check();

			// Session Data
			saveUser.IncrementNumberSession();
			// FirstSession starts at -1, so only the first run stores the current UTC time as
			// seconds since the fixed epoch.
			if(saveUser.FirstSession < 0)
				saveUser.SetFirstSession(System.DateTime.UtcNow.Subtract(new DateTime(2000, 1, 1)).TotalSeconds);

			// Today's local date as a whole number of days since the same epoch. LastSession is
			// stored in the same unit, so the gap is a day count; for example, LastSession 10 and
			// today 13 give 3.
			double _today = System.DateTime.Today.Subtract(new DateTime(2000, 1, 1)).TotalDays;
			if(_today != saveUser.LastSession)
			{
				int _daysBetweenLastSessionAndToday = 0;
				// On the very first daily session DayPlay is still -1, so the reported gap stays 0
				// and IncrementDayPlay raises DayPlay to 0.
				if(saveUser.DayPlay >= 0)
					_daysBetweenLastSessionAndToday = Mathf.FloorToInt((float)(_today - saveUser.LastSession));

				saveUser.SetLastSession(_today);
				saveUser.IncrementDayPlay();
				Analytics.Manager.EventFirstDailySession(_daysBetweenLastSessionAndToday);
			}

			saveUser.Save();
		}
		void OnDestroy()
		{
			// Save Data
			saveSetting.Save();
			saveUniverse.Save();
			saveUser.Save();
		}

		public static void ResetSave()
		{
			saveSetting.Delete();
			saveSetting = Data<Setting>.Create("DefaultSetting");
			saveSetting.Load();

			saveUniverse.Delete();
			saveUniverse = Data<Universe>.Create("DefaultUniverse");
			saveUniverse.Load();

			saveUser.Delete();
			saveUser = Data<User>.Create("DefaultUser");
			saveUser.Load();
		}
	}
}
