/*
 * Wraps cloud sign-in, leaderboards, achievements and cloud saving behind static calls on a
 * singleton created after the first scene loads. InitializeCloudOnce must run first: it builds the
 * CloudSave and starts the service, whose completion sets the initialized flag and may run a
 * queued sign-in. A sign-in change records the connection state in the user save and, on success,
 * starts a cloud load whose completion lets CloudSave merge the cloud data. A caller's sign-in
 * callback is held in one slot and answered once.
 */
using System;

using SmartUnity;
using CloudOnce;

using UnityEngine;
using UnityEngine.Events;
using GooglePlayGames;

namespace Cores.Socials
{
	[ExecutionOrder(-1500)]
	public class Manager : SmartUnity.Singleton<Manager>
	{
		static bool initialized;
		static bool trySignIn;

		static CloudSave cloudSave;
		static Action onInitializeCompleteCallback = null;

		static Action<bool> whenAuthentifiate = null;

		public static bool IsSignedIn
		{
			get
			{
				return Cloud.IsSignedIn;
			}
		}

		//////////////////////////////////////////////////////////////////////////
		// Singleton Callbacks
		//////////////////////////////////////////////////////////////////////////
		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
		static void AfterSceneLoad()
		{
			Manager.Instantiate();
		}

		/// <summary>
		/// Each subscription is paired with a removal in OnDisable, so a disabled instance receives
		/// no cloud events.
		/// </summary>
		void OnEnable()
		{
			Cloud.OnInitializeComplete += OnInitializeComplete;
			Cloud.OnSignedInChanged += OnSignedInChanged;
			Cloud.OnSignInFailed += OnSignInFailed;

			Cloud.OnCloudSaveComplete += OnCloudSaveComplete;
			Cloud.OnCloudLoadComplete += OnCloudLoadComplete;
		}

		void OnDisable()
		{
			Cloud.OnInitializeComplete -= OnInitializeComplete;
			Cloud.OnSignedInChanged -= OnSignedInChanged;
			Cloud.OnSignInFailed -= OnSignInFailed;

			Cloud.OnCloudSaveComplete -= OnCloudSaveComplete;
			Cloud.OnCloudLoadComplete -= OnCloudLoadComplete;
		}

		//////////////////////////////////////////////////////////////////////////
		// initialize cloudOnce
		//////////////////////////////////////////////////////////////////////////
		public static void InitializeCloudOnce(bool _autoSign = false)
		{
			if (cloudSave == null)
			{
				cloudSave = new CloudSave();
			}

			if (_autoSign)
			{
				// The callback slot holds a single action, so a later deferred SignIn replaces
				// this automatic sign-in.
				onInitializeCompleteCallback = () => { Manager.SignIn(); };
			}

			Cloud.Initialize(true, false, false);
		}

		void OnInitializeComplete()
		{
			initialized = true;

			// The callback is not cleared, so it runs again if initialization completes again.
			if (onInitializeCompleteCallback != null)
			{
				onInitializeCompleteCallback();
			}
		}

		void OnSignedInChanged(bool _signed)
		{
			Saves.Manager.SaveUser.SetSocialConnected(_signed);
			Saves.Manager.SaveUser.Save();

			if (_signed)
			{
				Cloud.Storage.Load();
			}

			if (whenAuthentifiate != null)
			{
				whenAuthentifiate(_signed);
				whenAuthentifiate = null;
			}
		}

		void OnSignInFailed()
		{
			// A refused sign-in answers the pending callback once, as a sign-in change does.
			if (whenAuthentifiate != null)
			{
				whenAuthentifiate(false);
				whenAuthentifiate = null;
			}
		}

		public static void SignIn(bool _autoCallbackInit = false, bool _force = false, Action<bool> _whenAuthentifiate = null)
		{
			if (!initialized)
			{
				// Before initialization, this either queues the call to rerun once initialization
				// completes or answers false at once.
				if (_autoCallbackInit)
				{
					onInitializeCompleteCallback = () => { Manager.SignIn(false, _force, _whenAuthentifiate); };
				}
				else if (_whenAuthentifiate != null)
				{
					_whenAuthentifiate(false);
				}

				return;
			}

			// trySignIn is set on the first attempt and not cleared here, so later calls without
			// _force return without invoking their callback.
			if (trySignIn && !_force)
			{
				return;
			}

			trySignIn = true;

			// When already signed in, the caller gets true directly and the pending slot is not
			// used.
			if (Cloud.IsSignedIn)
			{
				if (_whenAuthentifiate != null)
				{
					_whenAuthentifiate(true);
				}

				return;
			}

			// Overwrites any earlier pending callback, which is then answered by OnSignedInChanged
			// or OnSignInFailed.
			whenAuthentifiate = _whenAuthentifiate;
			Cloud.SignIn(true, (_signed) =>
			{
				Saves.Manager.SaveUser.SetSocialConnected(_signed);
				Saves.Manager.SaveUser.Save();
			});
		}

		public static void SignOut(Action<bool> _whenSignedOut)
		{
			// OnSignedInChanged saves the social-connected flag as false.
			Cloud.SignOut();
			// Reports success as the sign-in state read immediately after Cloud.SignOut returns.
			_whenSignedOut(!Cloud.IsSignedIn);
		}

		public static void ReportScore(string _leaderboard, int _score)
		{
			if (!Cloud.IsSignedIn)
				return;

			Cloud.Leaderboards.SubmitScore(_leaderboard, _score,
				(CloudRequestResult<bool> cloudRequestResult) =>
				{
					Debug.Log(cloudRequestResult.Result ? "Reported score successfully" : "Failed to report score");
				});
		}

		public static void ShowLeaderboard(string _leaderboard)
		{
			if (!Cloud.IsSignedIn)
				return;

			Cloud.Leaderboards.ShowOverlay(_leaderboard);
		}
		public static void ReportAchievement(string _achievement, float _progress, int _increment = 0)
		{
			if (!Cloud.IsSignedIn)
				return;

			// Only positive increments are sent; zero or negative values do nothing.
			if (_increment <= 0)
				return;

			GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(_achievement, _increment, (bool _success) => {

			});
		}

		public static void ShowAchievements()
		{
			if (!Cloud.IsSignedIn)
				return;

			Cloud.Achievements.ShowOverlay();
		}

		//////////////////////////////////////////////////////////////////////////
		// CloudOnce
		//////////////////////////////////////////////////////////////////////////
		public static void SaveToCloud()
		{
			// InitializeCloudOnce must have run first so that cloudSave exists.
			cloudSave.SaveToCloud();
		}

		void OnCloudLoadComplete(bool _success)
		{
			if (_success)
			{
				cloudSave.CheckIfLoadFromCLoud();
			}
		}

		void OnCloudSaveComplete(bool _success)
		{
		}
	}
}
