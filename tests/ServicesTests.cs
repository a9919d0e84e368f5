// Outside services through the game's own managers: store, ads, sign-in, cloud save, analytics and attribution.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CloudOnce;
using CloudOnce.CloudPrefs;
using Cores;
using Firebase.Analytics;
using GameAnalyticsSDK;
using Menus;
using SmartUnity;
using SmartUnity.MenuManagers;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityStandIn;
using Xunit;
using User = Cores.Saves.User;

public class ServicesTests : GameTest
{
    /// <summary>
    /// Reads the manager's current user on every access, so after a second Boot it returns the
    /// newly loaded user rather than an old one.
    /// </summary>
    static User SaveUser => Cores.Saves.Manager.SaveUser;

    void WriteUser(string _json)
    {
        // File.WriteAllText throws when the folder is missing, so the saves directory is created
        // first; tests call this before Boot so that launch reads the written user.
        Directory.CreateDirectory(saves);
        File.WriteAllText(System.IO.Path.Combine(saves, "DefaultUser.json"), _json);
    }

    // The game's statics live as long as the app; each test is a new launch.
    static void ResetStatic(System.Type _type, string _field, object _value) =>
        _type.GetField(_field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, _value);

    // Firebase logs from a worker thread until its dependency check has answered.
    static string FirebaseEvent(string _name)
    {
        // Polls up to 50 times and sleeps 10 ms after each miss, so it waits about half a second
        // before returning null; a match returns before the sleep.
        for (int i = 0; i < 50; i++, Thread.Sleep(10))
        {
            // The search holds the list's lock because the list is filled from a worker thread
            // while the test reads it.
            lock (FirebaseAnalytics.Events)
            {
                // Matches the bare name or the name followed by a space and its parameters, so
                // "Game_over" finds "Game_over Score=12 ..." but not "Game_overX".
                string found = FirebaseAnalytics.Events.FirstOrDefault(_event => _event == _name || _event.StartsWith(_name + " "));
                if (found != null)
                    return found;
            }
        }
        return null;
    }

    /// <summary>A returning player starts a round in the first world, eats a food put in its way and runs into a rock.</summary>
    static GameObject PlayAndDie()
    {
        // Waits for the menu, selects the world, then holds a touch at screen point (700, 1000)
        // for two seconds before releasing it.
        Run("seconds 6", "press Switch ButtonSelect", "seconds 3", "touch down 700 1000", "seconds 2", "touch up");
        Transform player = DEPRECATEDSingleMonoBehavior<Players.Player>.Instance.transform;
        Transform food = Engine.Find<Foods.Food>().transform;
        // Putting the food on the player's position and facing gets it eaten during the next
        // second without any steering.
        food.position = player.position;
        food.rotation = player.rotation;
        Run("seconds 1");
        // A layer 8 collider dropped on the player ends the round within three seconds; the rock
        // is returned so a revive test can destroy it first.
        GameObject rock = new GameObject("Rock") { layer = 8 };
        rock.transform.position = player.position;
        rock.AddComponent<SphereCollider>();
        Run("seconds 3");
        return rock;
    }

    // 1. Purchases

    [Fact]
    public void StorePurchasesUnlockNothingWithoutAValidReceipt()
    {
        WriteUser("{\"numberGame\":3}");
        Boot();
        Run("seconds 6");
        Assert.True(Cores.Purchases.Manager.IsInitialized);
        string log = Logged(() =>
        {
            Assert.Equal(PurchaseProcessingResult.Complete, UnityPurchasing.StandInPurchase("universe_bullettime"));
            UnityPurchasing.StandInPurchase("no_ads");
            Run("seconds 1");
        });
        // Splitting on the message and subtracting one counts its occurrences: two rejections
        // split the log into three pieces.
        Assert.Equal(2, log.Split("Invalid receipt, not unlocking content").Length - 1);
        Assert.False(Universes.UniverseList.Instance.List.Single(_data => _data.ProductId == "universe_bullettime").Unlocked);
        Assert.False(SaveUser.NoAds);
        // The banner staying loaded shows that the rejected no_ads purchase had no effect.
        Assert.True(Menu<BannerAds>.IsLoaded);
        Assert.DoesNotContain(Tenjin.Calls, _call => _call.StartsWith("Transaction"));
    }

    [Fact]
    public void NoAdsFromSettingsIsNotPaid()
    {
        WriteUser("{\"numberGame\":3}");
        Boot();
        Run("seconds 6", "press Switch ButtonSetting", "seconds 2");
        string log = Logged(() => Run("press Settings ButtonNoAds", "seconds 1"));
        Assert.Contains("purchase of no_ads not paid", log);
        Assert.False(SaveUser.NoAds);
        Assert.True(Menu<BannerAds>.IsLoaded);
    }

    // 2. Ads

    [Theory]
    [InlineData(9, true)]
    [InlineData(10, false)]
    public void BannerRetriesTenRequests(int _noFill, bool _shown)
    {
        MoPubManager.StandInBannerNoFill = _noFill;
        WriteUser("{\"numberGame\":3}");
        Boot();
        Run("seconds 8");
        // The BannerAds menu loads even when no request fills; only the Firebase event shows an
        // actual display.
        Assert.True(Menu<BannerAds>.IsLoaded);
        Assert.Equal(_shown, FirebaseEvent("Banner_displayed") != null);
    }

    [Fact]
    public void InterstitialAfterTheRoundCountsTheAd()
    {
        // Starting adScore at 4 means the one interstitial raises it to 5, which is the value
        // behind the Tenjin "Ad_score_5_first_day" event.
        WriteUser("{\"numberGame\":3,\"adScore\":4}");
        Boot();
        PlayAndDie();
        Run("press Rewind ButtonNo", "seconds 3");
        Assert.True(Menu<Death>.IsLoaded);
        Assert.Equal(1, SaveUser.FullscreenAd);
        Assert.Equal(5, SaveUser.AdScore);
        Assert.StartsWith("Fullscreen_displayed Ad_type=Interstitial", FirebaseEvent("Fullscreen_displayed"));
        Assert.Contains("SendEvent Ad_score_5_first_day", Tenjin.Calls);
        // Nobody is signed in, so the round sends no leaderboard score and no achievement steps.
        Assert.Empty(Cloud.Leaderboards.Scores);
        Assert.Empty(GooglePlayGames.PlayGamesPlatform.AchievementSteps);
    }

    [Fact]
    public void NoAdsShowsNoInterstitialNorBanner()
    {
        WriteUser("{\"numberGame\":3,\"noAds\":true}");
        Boot();
        PlayAndDie();
        Run("press Rewind ButtonNo", "seconds 3");
        Assert.True(Menu<Death>.IsLoaded);
        Assert.False(Menu<BannerAds>.IsLoaded);
        Assert.Equal(0, SaveUser.FullscreenAd);
        Assert.Null(FirebaseEvent("Fullscreen_displayed"));
    }

    [Fact]
    public void WatchedRewardedAdRewindsTheRound()
    {
        WriteUser("{\"numberGame\":3}");
        Boot();
        // The rock is removed so the revived player does not die on it again.
        UnityEngine.Object.Destroy(PlayAndDie());
        Run("press Rewind ButtonYes", "seconds 1");
        // Closing with true counts as a watched video, which brings the round back to running.
        MoPubManager.StandInCloseRewardedVideo(true);
        Run("seconds 4");
        Assert.True(Cores.Game.Instance.OnStateRun);
        Assert.Equal(1, SaveUser.FullscreenAd);
        // The save sets no adScore, yet one rewarded ad leaves it at 2, whereas the interstitial
        // test only goes from 4 to 5.
        Assert.Equal(2, SaveUser.AdScore);
        Assert.StartsWith("Fullscreen_displayed Ad_type=Revive", FirebaseEvent("Fullscreen_displayed"));
    }

    [Fact]
    public void UnwatchedRewardedAdGivesNoBonusCoins()
    {
        // With four earlier games the round ends on the BonusGold menu, not on Death as in the
        // tests whose save holds three games.
        WriteUser("{\"numberGame\":4}");
        Boot();
        PlayAndDie();
        Run("press Rewind ButtonNo", "seconds 3");
        Assert.True(Menu<BonusGold>.IsLoaded);
        // The coin count is taken before the ad so any reward would show as a difference.
        int coin = SaveUser.Coin;
        Run("press BonusGold ButtonUseCoin", "seconds 1");
        MoPubManager.StandInCloseRewardedVideo(false);
        Run("seconds 2");
        Assert.Equal(coin, SaveUser.Coin);
        Assert.Null(FirebaseEvent("Gold_100"));
    }

    [Theory]
    [InlineData(true, "OptIn")]
    [InlineData(false, "OptOut")]
    public void ConsentIsSavedAndReachesTenjin(bool _consent, string _tenjin)
    {
        // No save file is written here, so the consent question comes up during the first second.
        Boot();
        Run("seconds 1");
        MoPubManager.StandInAnswerConsent(_consent);
        // One frame lets the answer reach the save and Tenjin.
        Run("frames 1");
        Assert.True(SaveUser.MoPubConsentDefined);
        Assert.Equal(_consent, SaveUser.MoPubCanCollectPersonalInfo);
        Assert.Equal(_tenjin, Tenjin.Calls.Last());
        // Resetting the engine and Tenjin's call list simulates a fresh launch that must rely only
        // on the saved consent.
        Engine.Reset();
        Tenjin.Calls.Clear();
        Boot();
        Run("seconds 1");
        // The saved consent has to reach Tenjin before Connect, so it is checked as the first two
        // calls in order.
        Assert.Equal(new[] { _tenjin, "Connect" }, Tenjin.Calls.Take(2));
    }

    // 3. Social

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LeaderboardButtonForcesSignIn(bool _accepted)
    {
        WriteUser("{\"numberGame\":2}");
        Boot();
        PlayAndDie();
        Run("press Rewind ButtonNo", "seconds 3");
        // Set before the button press so the forced sign-in gets this answer.
        Cloud.StandInSignedIn = _accepted;
        Run("press Death ButtonLeaderboard", "seconds 1");
        Assert.Equal(_accepted, SaveUser.SocialConnected);
        // GetValueOrDefault gives 0 when no score was posted to the garden leaderboard.
        Assert.Equal(_accepted ? Cores.Game.Instance.Score : 0, Cloud.Leaderboards.Scores.GetValueOrDefault("leaderboard_garden"));
    }

    [Theory]
    [InlineData(2, false)]
    [InlineData(3, true)]
    public void SignInIsAskedAgainAfterEnoughSessions(int _sessions, bool _asked)
    {
        Cloud.StandInSignedIn = true;
        // A player asked once before: with three sessions the game asks again, signs in and raises
        // askToConnect to 2, while with two it stays at 1 and signed out.
        WriteUser("{\"numberGame\":3,\"numberSession\":" + _sessions + ",\"askToConnect\":1}");
        Boot();
        Run("seconds 6");
        Assert.Equal(_asked, Cloud.IsSignedIn);
        Assert.Equal(_asked ? 2 : 1, SaveUser.AskToConnect);
    }

    [Fact]
    public void SignedInRoundReportsScoreAndFood()
    {
        Cloud.StandInSignedIn = true;
        WriteUser("{\"numberGame\":3,\"socialConnected\":true}");
        Boot();
        PlayAndDie();
        Run("press Rewind ButtonNo", "seconds 1");
        Assert.Equal(Cores.Game.Instance.Score, Cloud.Leaderboards.Scores["leaderboard_garden"]);
        Assert.Equal(Cores.Game.Instance.FoodAte, GooglePlayGames.PlayGamesPlatform.AchievementSteps["achievement_garden"]);
    }

    // 4. Cloud save

    [Fact]
    public void FifthRoundSavesToTheCloud()
    {
        CloudInt games = new CloudInt("NumberGame", PersistenceType.Highest, 0);
        CloudInt best = new CloudInt("BestScore_1", PersistenceType.Highest, 0);
        CloudBool rated = new CloudBool("AppRated", PersistenceType.Latest, false);
        CloudBool ghost = new CloudBool("Unlocked_2", PersistenceType.Latest, false);
        // The cloud starts with stale values so the test can see them overwritten: -1 for the
        // Highest integers, true for AppRated, false for the ghost unlock.
        games.Value = best.Value = -1;
        rated.Value = true;
        ghost.Value = false;
        // Four saved games make the round played here the fifth one.
        WriteUser("{\"numberGame\":4,\"coin\":20,\"askToRateApp\":2}");
        // Universe 2 is unlocked locally and should be pushed to the cloud flag Unlocked_2.
        File.WriteAllText(System.IO.Path.Combine(saves, "DefaultUniverse.json"), "{\"universes\":[{\"id\":2,\"unlocked\":true}]}");
        Boot();
        PlayAndDie();
        Run("press Rewind ButtonNo", "seconds 1");
        Cores.Saves.Universe.UniverseSave garden = Cores.Saves.Manager.SaveUniverse.GetUniverseSave(1);
        // The round raises the local count from 4 to 5, which replaces the stale -1.
        Assert.Equal(5, games.Value);
        Assert.Equal(SaveUser.Coin, new CloudCurrencyInt("Coin", 0, false).Value);
        Assert.Equal(SaveUser.PlayingTime, new CloudFloat("PlayingTime", PersistenceType.Highest, 0f).Value);
        // AppRated is kept as Latest, so the local false overwrites the cloud's true.
        Assert.False(rated.Value);
        Assert.Equal(2, new CloudInt("AskToRateApp", PersistenceType.Highest, 0).Value);
        Assert.Equal("Garden", new CloudString("LastUniversePlayed", PersistenceType.Latest, "").Value);
        Assert.True(ghost.Value);
        Assert.Equal(garden.BestScore, best.Value);
        Assert.Equal(garden.FoodAte, new CloudInt("FoodAte_1", PersistenceType.Highest, 0).Value);
    }

    [Theory]
    [InlineData(100f, true)]
    [InlineData(5f, false)]
    public void CloudCopyWinsOnlyWithMoreGamesAndMoreTime(float _cloudTime, bool _replaced)
    {
        // The cloud holds 50 games against the local 3; its time is either 100 or 5 against the
        // local 10, so only the first case passes both comparisons.
        new CloudInt("NumberGame", PersistenceType.Highest, 0).Value = 50;
        new CloudFloat("PlayingTime", PersistenceType.Highest, 0f).Value = _cloudTime;
        new CloudCurrencyInt("Coin", 0, false).Value = 777;
        new CloudBool("Unlocked_4", PersistenceType.Latest, false).Value = true;
        new CloudInt("BestScore_1", PersistenceType.Highest, 0).Value = 42;
        Cloud.StandInSignedIn = true;
        WriteUser("{\"numberGame\":3,\"playingTime\":10,\"coin\":5,\"socialConnected\":true}");
        Boot();
        Run("seconds 6");
        Assert.Equal(_replaced ? 777 : 5, SaveUser.Coin);
        Assert.Equal(_replaced ? 50 : 3, SaveUser.NumberGame);
        Assert.Equal(_replaced, Cores.Saves.Manager.SaveUniverse.GetUniverseSave(4).Unlocked);
        // Best score 42 comes only from the cloud; the kept local save has no score in world 1.
        Assert.Equal(_replaced ? 42 : 0, Cores.Saves.Manager.SaveUniverse.GetUniverseSave(1).BestScore);
    }

    // 5. Analytics and attribution

    [Fact]
    public void AnalyticsFollowTheLaunchAndTheRound()
    {
        // A fresh launch: Firebase events wait for its dependency check.
        ResetStatic(typeof(Cores.Analytics.Manager), "firebaseReady", false);
        // This field is cleared as well, so the launch starts with no value left from an earlier
        // test in the same process.
        ResetStatic(typeof(Cores.Analytics.Manager), "WhenFirebaseReady", null);
        WriteUser("{\"numberGame\":3}");
        Boot();
        Run("frames 1");
        // Before any round the first daily session reports zero days and the three saved games.
        Assert.Equal("First_daily_session Total_days=0 Days_last_session=0 Total_games=3 Total_fullscreen_ads=0 Total_ad_score=0", FirebaseEvent("First_daily_session"));
        PlayAndDie();
        Run("press Rewind ButtonNo", "seconds 1");
        int score = Cores.Game.Instance.Score;
        Assert.Contains("ActivateApp", Facebook.Unity.FB.Calls);
        Assert.Contains("Connect", Tenjin.Calls);
        // GameAnalytics must receive exactly these three calls in this order, with the round's
        // score in the completion.
        Assert.Equal(new[] { "Initialize", "Start Garden", "Complete Garden " + score }, GameAnalytics.Calls);
        // Duration accepts any number of digits, and Total_games is 4 because the round just
        // played is counted; the trailing space allows further parameters.
        Assert.Matches("^Game_over Score=" + score + " Egg_currency=0 Duration_in_second=[0-9]+ World=Garden Revive=No X2=No Reborn=0 Total_games=4 ", FirebaseEvent("Game_over"));
    }
}
