/*
 * Persisted user statistics: coins, playing time, game count, egg and bonus markers, ad and rating
 * counters, consent flags, and session tracking. The setters and increments change memory only;
 * writing to storage happens through Save, which Saves.Manager calls at startup and in OnDestroy.
 * IncrementAdScore is the only member with logic beyond storage. It fires Tenjins events when the
 * ad score crosses 5 or 10 within the first day after FirstSession.
 */
using SmartUnity.Saves;
using UnityEngine;

namespace Cores.Saves
{
	public class User : Data<User>
	{
		[SerializeField] int coin = 0;

		[SerializeField] float playingTime = 0;
		[SerializeField] int numberGame = 0;
		/// <summary>
		/// -5 matches the default the old PlayerPrefs save used for this key.
		/// </summary>
		[SerializeField] int lastEgg = -5;
		[SerializeField] int lastBonus = 0;
		[SerializeField] float lastBonusTime = 0;

		[SerializeField] bool noAds = false;
		[SerializeField] bool appRated = false;
		[SerializeField] int askToRateApp = 0;
		[SerializeField] bool moPubConsentDefined = false;
		[SerializeField] int moPubConsentStatus = 0;
		[SerializeField] bool moPubCanCollectPersonalInfo = false;

		[SerializeField] int numberSession = 0;
		/// <summary>
		/// firstSession is UTC seconds since the fixed epoch, lastSession is whole local days since
		/// it, and dayPlay is -1 until Saves.Manager records the first daily session.
		/// </summary>
		[SerializeField] double firstSession = -1;
		[SerializeField] double lastSession = -1;
		[SerializeField] int dayPlay = -1;

		[SerializeField] bool socialConnected = false;
		[SerializeField] int askToConnect = 0;

		[SerializeField] int fullscreenAd = 0;
		[SerializeField] int adScore = 0;


		public int Coin => coin;
		public void SetCoin(int _value)
		{
			coin = _value;
		}
		public void IncrementCoin(int _value)
		{
			coin += _value;
		}

		public float PlayingTime => playingTime;
		public void SetPlayingTime(float _value)
		{
			playingTime = _value;
		}
		public void IncrementPlayingTime(float _value)
		{
			playingTime += _value;
		}
		public int NumberGame => numberGame;
		public void SetNumberGame(int _value)
		{
			numberGame = _value;
		}
		public void IncrementNumberGame()
		{
			numberGame++;
		}
		public int LastEgg => lastEgg;
		public void SetLastEgg()
		{
			// Stamps the current game count. For example, after 12 games LastEgg becomes 12, and
			// NumberGame minus LastEgg counts the games played since.
			lastEgg = numberGame;
		}
		public void SetLastEgg(int _value)
		{
			lastEgg = _value;
		}
		public int LastBonus => lastBonus;
		public void SetLastBonus()
		{
			// Both counters are snapshotted together, so games and playing time since the last
			// bonus come from the same moment.
			lastBonus = numberGame;
			lastBonusTime = playingTime;
		}
		public float LastBonusTime => lastBonusTime;


		public bool NoAds => noAds;
		public void SetNoAds(bool _value)
		{
			noAds = _value;
		}		
		public bool AppRated => appRated;
		public void SetAppRated(bool _value)
		{
			appRated = _value;
		}
		public int AskToRateApp => askToRateApp;
		public void SetAskToRateApp(int _value)
		{
			askToRateApp = _value;
		}
		public void IncrementAskToRateApp()
		{
			askToRateApp++;
		}
		public bool MoPubConsentDefined => moPubConsentDefined;
		public void SetMoPubConsentDefined(bool _value)
		{
			moPubConsentDefined = _value;
		}
		public int MoPubConsentStatus => moPubConsentStatus;
		public void SetMoPubConsentStatus(int _value)
		{
			moPubConsentStatus = _value;
		}
		public bool MoPubCanCollectPersonalInfo => moPubCanCollectPersonalInfo;
		public void SetMoPubCanCollectPersonalInfo(bool _value)
		{
			moPubCanCollectPersonalInfo = _value;
		}

		public int NumberSession => numberSession;
		public void SetNumberSession(int _value)
		{
			numberSession = _value;
		}
		public void IncrementNumberSession()
		{
			numberSession++;
		}
		public double FirstSession => firstSession;
		public void SetFirstSession(double _value)
		{
			firstSession = _value;
		}
		public double LastSession => lastSession;
		public void SetLastSession(double _value)
		{
			lastSession = _value;
		}
		public int DayPlay => dayPlay;
		public void SetDayPlay(int _value)
		{
			dayPlay = _value;
		}
		public void IncrementDayPlay()
		{
			dayPlay++;
		}

		public bool SocialConnected => socialConnected;
		public void SetSocialConnected(bool _value)
		{
			socialConnected = _value;
		}
		public int AskToConnect => askToConnect;
		public void SetAskToConnect(int _value)
		{
			askToConnect = _value;
		}
		public void IncrementAskToConnect()
		{
			askToConnect++;
		}

		public int FullscreenAd => fullscreenAd;
		public void SetFullscreenAd(int _value)
		{
			fullscreenAd = _value;
		}
		public void IncrementFullscreenAd()
		{
			fullscreenAd++;
		}

		public int AdScore => adScore;
		public void SetAdScore(int _value)
		{
			adScore = _value;
		}
		public void IncrementAdScore(int _value)
		{
			// The old score is kept so each threshold fires only when it is crossed. For example,
			// 3 plus 4 gives 7 and crosses 5 only, 7 plus 5 gives 12 and crosses 10 only, and 3
			// plus 8 gives 11 and crosses both.
			int _oldAdScore = adScore;
			adScore += _value;

			// Events Achievement Ad Day 1
			if(System.DateTime.UtcNow.Subtract(new System.DateTime(2000, 1, 1)).TotalSeconds - firstSession <= 86400)
			{
				if(adScore >= 5 && _oldAdScore < 5)
					Tenjins.Manager.EventAdScore5FirstDay();
				if(adScore >= 10 && _oldAdScore < 10)
					Tenjins.Manager.EventAdScore10FirstDay();
			}
		}
	}
}
