using System.Linq;
using CloudOnce;
using Cores;
using Cores.Saves;
using Menus;
using Players;
using SmartUnity.MenuManagers;
using UnityEngine;
using UnityStandIn;
using Xunit;
using Food = Foods.Food;
using Object = UnityEngine.Object;

/// <summary>What follows a death (rewind, egg, rating, death menu, bonuses) and the auto-pause.</summary>
public class AfterDeathTests : GameTest
{
    static Cores.Game Game => Cores.Game.Instance;
    static User User => Manager.SaveUser;

    /// <summary>A returning player, saved through the game's save classes, boots and starts a round in the Garden.</summary>
    static void Returning(int _games, int _coins = 0, int _best = 0, int _unlocked = 0)
    {
        User user = User.Create("DefaultUser");
        user.Load();
        user.SetNumberGame(_games);
        user.SetCoin(_coins);
        user.Save();
        Cores.Saves.Universe worlds = Cores.Saves.Universe.Create("DefaultUniverse");
        worlds.Load();
        worlds.GetUniverseSave(1).SetBestScore(_best);
        worlds.GetUniverseSave(_unlocked).SetUnlocked(true);
        worlds.Save();
        Boot();
        Run("seconds 6", "press Switch ButtonSelect");
        while (!Game.OnStateOnStart)
        {
            Engine.Frame();
        }
        // Only the foods a test lays are eaten.
        Foods.Manager.PauseCreation();
        while (!Game.OnStateRun)
        {
            Engine.Frame();
        }
    }

    /// <summary>Foods laid one after another before the head: eaten in one chain, 1 + 2 + ... points.</summary>
    static void Eat(int _count)
    {
        for (int i = 0; i < _count; i++)
        {
            Food food = Object.Instantiate(Resources.Load<GameObject>("Foods/Food")).GetComponent<Food>();
            Engine.Frame();
            food.Initialize(Player.Instance.transform.TransformPoint(0, 0, 0.75f), Player.Instance.transform.rotation);
            Engine.Frame();
        }
        // The body grows into its new length before anything else happens.
        Run("seconds 1");
    }

    /// <summary>An obstacle (a body segment with its DeathCollider) put on the head.</summary>
    static void Die()
    {
        Object.Instantiate(Resources.Load<GameObject>("Players/Body")).transform.position = Player.Instance.CollisionCenterPosition;
        Engine.Frame();
    }

    static void DieAndRefuseRewind()
    {
        Die();
        Run("seconds 2", "press Rewind ButtonNo", "seconds 3");
    }

    static void WatchAd(bool _watched)
    {
        Run("seconds 0.5");
        MoPubManager.StandInCloseRewardedVideo(_watched);
        Run("seconds 2");
    }

    [Fact]
    public void RewindWatchedGoesBackOnceARound()
    {
        Returning(1);
        Eat(2);
        Vector3 dead = Player.Instance.transform.position;
        int score = Game.Score;
        Die();
        Run("seconds 2");
        Assert.True(Menu<Rewind>.IsLoaded);
        // What the game logs during the rewind: no exception.
        Assert.DoesNotContain("Exception", Logged(() =>
        {
            // The ad stays open past the countdown's end: the revive is not declined meanwhile.
            Run("press Rewind ButtonYes", "seconds 5");
            Assert.False(Menu<Death>.IsLoaded);
            WatchAd(true);
        }));
        Assert.Equal(Cores.Game.States.Run, Game.State);
        Assert.False(Menu<Rewind>.IsLoaded);
        Assert.True((dead - Player.Instance.transform.position).magnitude > 3f);
        Assert.Equal(score, Game.Score);
        Assert.Equal(1, User.NumberGame);
        // The player runs back into the obstacle: no second rewind.
        Run("seconds 4");
        Assert.False(Menu<Rewind>.IsLoaded);
        Assert.True(Menu<Death>.IsLoaded);
        Assert.Equal(2, User.NumberGame);
    }

    [Fact]
    public void RewindAdClosedEarlyEndsTheRound()
    {
        Returning(1);
        Eat(1);
        Die();
        Run("seconds 2", "press Rewind ButtonYes");
        WatchAd(false);
        Assert.Equal(Cores.Game.States.Death, Game.State);
        Assert.True(Menu<Death>.IsLoaded);
        Assert.Equal(2, User.NumberGame);
    }

    [Fact]
    public void RewindTimeOutEndsTheRound()
    {
        Returning(1);
        Eat(1);
        Die();
        Run("seconds 8");
        Assert.False(Menu<Rewind>.IsLoaded);
        Assert.Equal(Cores.Game.States.Death, Game.State);
        Assert.True(Menu<Death>.IsLoaded);
        Assert.Equal(2, User.NumberGame);
        Assert.Equal(Game.Score, Manager.SaveUniverse.GetUniverseSave(1).BestScore);
    }

    [Fact]
    public void EggEatenOpensWithThreeTaps()
    {
        Returning(5, _best: 2);
        Eat(2);
        Foods.Manager.UnpauseCreation();
        Run("seconds 1");
        Food egg = Object.FindObjectsOfType<Food>().Single(_food => _food.Egg);
        egg.transform.position = Player.Instance.transform.TransformPoint(0, 0, 0.75f);
        Engine.Frame();
        Assert.True(Player.Instance.EggEated);
        DieAndRefuseRewind();
        Assert.True(Menu<OpenEgg>.IsLoaded);
        int coins = User.Coin;
        for (int i = 0; i < 3; i++)
        {
            Run("touch down 500 900", "frames 2", "touch up", "seconds 0.6");
        }
        Run("seconds 4");
        Assert.Equal(coins + Player.Instance.EggEatedCoin, User.Coin);
        Assert.Equal(6, User.LastEgg);
        Assert.True(Menu<Death>.IsLoaded);
    }

    [Fact]
    public void RatingYesOpensTheStore()
    {
        Returning(7);
        Eat(1);
        DieAndRefuseRewind();
        Assert.True(Menu<RatingApp>.IsLoaded);
        Run("press RatingApp ButtonRatingYes", "seconds 2");
        Assert.StartsWith("https://play.google.com/", Application.OpenedURL);
        Assert.True(User.AppRated);
        Assert.True(Menu<Death>.IsLoaded);
    }

    [Fact]
    public void RatingNoGoesToDeathUnrated()
    {
        Returning(7);
        Eat(1);
        DieAndRefuseRewind();
        Application.OpenedURL = null;
        Run("press RatingApp ButtonRatingNo", "seconds 2");
        Assert.Null(Application.OpenedURL);
        Assert.False(User.AppRated);
        Assert.True(Menu<Death>.IsLoaded);
    }

    [Fact]
    public void DeathReplayStartsANewRound()
    {
        Returning(1);
        Player player = Player.Instance;
        Die();
        Run("seconds 3", "press Death ButtonContinue", "seconds 4");
        Assert.False(Menu<Death>.IsLoaded);
        Assert.NotSame(player, Player.Instance);
        Assert.Equal(Cores.Game.States.Run, Game.State);
    }

    [Fact]
    public void DeathHomeSelectsWorldReachedByCoins()
    {
        Returning(3, _coins: 195);
        Eat(3);
        DieAndRefuseRewind();
        Assert.True(Menu<BonusUniverseUnlocked>.IsLoaded);
        Run("press Death ButtonHome", "seconds 4");
        Assert.True(Menu<Switch>.IsLoaded);
        Assert.True(Menu<Wallet>.IsLoaded);
        Assert.Equal("Ghost", Switch.ItemSelected.Data.Title);
    }

    [Fact]
    public void DeathContinueSelectsWorldReachedByHighscore()
    {
        Returning(3);
        Eat(8);
        // Bites came faster than the count-ups: the score shown still reaches the total.
        Assert.Equal(Game.Score.ToString("000"), ((TMPro.TMP_Text)typeof(Score).GetField("gameScore", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Engine.Find<Score>())).text);
        DieAndRefuseRewind();
        Assert.True(Menu<BonusUniverseUnlocked>.IsLoaded);
        Run("press Death ButtonContinue", "seconds 4");
        Assert.True(Menu<Switch>.IsLoaded);
        Assert.Equal("Fireball", Switch.ItemSelected.Data.Title);
    }

    [Fact]
    public void DeathLeaderboardSignsInAndShowsTheScore()
    {
        Returning(1);
        Die();
        Run("seconds 3");
        Cloud.StandInSignedIn = true;
        Run("press Death ButtonLeaderboard", "seconds 1");
        Assert.Equal(0, Cloud.Leaderboards.Scores[Core.Instance.CurrentUniverse.UniversData.Leaderboard]);
    }

    [Fact]
    public void BonusGoldAddsHundredCoins()
    {
        Returning(3);
        // A bonus comes after bonusEachTimeMin of play.
        Run("seconds 1");
        Die();
        Run("seconds 3");
        Assert.True(Menu<BonusGold>.IsLoaded);
        Run("press BonusGold ButtonUseCoin");
        WatchAd(true);
        Assert.Equal(100, User.Coin);

        // The next death, with an ad ready, gets no bonus: too soon after this one.
        Run("press Death ButtonContinue");
        while (!Game.OnStateRun)
        {
            Engine.Frame();
        }
        Die();
        Run("seconds 3");
        Assert.True(Cores.Mopubs.Manager.RewardedLoaded);
        Assert.True(Menu<Death>.IsLoaded);
        Assert.False(Menu<BonusGold>.IsLoaded);
    }

    [Fact]
    public void BonusMultiplicatorDoublesCoinsOnAnotherWorld()
    {
        Returning(3, _unlocked: 2);
        // The multiplier is drawn against bonusPercentMulti: made certain here.
        typeof(Cores.Game).GetField("bonusPercentMulti", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Game, 1f);
        Run("seconds 1");
        Die();
        Run("seconds 3");
        Assert.True(Menu<BonusMultiplicator>.IsLoaded);
        Run("press BonusMultiplicator ButtonUseMultiplicator");
        WatchAd(true);
        Run("seconds 3");
        Assert.Equal("Ghost", Core.Instance.CurrentUniverse.UniversData.Title);
        Assert.True(Game.BonusMultiplicator);
        Eat(2);
        int coins = User.Coin + 2 * Game.Score;
        DieAndRefuseRewind();
        Assert.Equal(coins, User.Coin);
    }

    [Fact]
    public void FocusLostPausesAndFocusBackResumes()
    {
        Returning(1);
        Run("focus false", "seconds 1");
        Assert.Equal(Cores.Game.States.AutoPause, Game.State);
        Assert.False(Menu<Menus.Game>.IsLoaded);
        Assert.False(Menu<Score>.IsLoaded);
        float clock = Cores.Games.Time.CurrentPlay;
        Run("seconds 1");
        Assert.Equal(clock, Cores.Games.Time.CurrentPlay);
        Run("focus true", "seconds 3");
        Assert.Equal(Cores.Game.States.Run, Game.State);
        Assert.True(Menu<Menus.Game>.IsLoaded);
        Assert.True(Menu<Score>.IsLoaded);
    }
}
