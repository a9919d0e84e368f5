// A round from the start through the worlds, their powers and props, to the death and its save.
using System.IO;
using System.Linq;
using System.Reflection;
using Cores;
using Cores.Saves;
using Foods;
using Planets.Props;
using Players;
using SmartUnity.Saves;
using UnityEngine;
using UnityStandIn;
using Xunit;
using Time = Cores.Games.Time;

public class RoundTests : GameTest
{
    /// <summary>
    /// Reads the cloud copy of the games played, kept with Highest persistence.
    /// </summary>
    static int CloudNumberGame => new CloudOnce.CloudPrefs.CloudInt("NumberGame", CloudOnce.PersistenceType.Highest, 0).Value;
    static Game Game => Game.Instance;
    static Player Player => Player.Instance;

    /// <summary>
    /// Writes a save of a returning player who last played the world (unlocked, with that best score), boots, and
    /// starts the world from the Switch menu as its play button does.
    /// </summary>
    void Play(string _title, int _id, int _bestScore = 0, int _numberGame = 1)
    {
        // The save folder is created before any save is written into it.
        Directory.CreateDirectory(saves);
        User user = Data<User>.Create("DefaultUser");
        user.SetNumberGame(_numberGame);
        user.Save();
        Cores.Saves.Universe universes = Data<Cores.Saves.Universe>.Create("DefaultUniverse");
        universes.SetLastUniversePlayed(_title);
        universes.GetUniverseSave(_id).SetUnlocked(true);
        universes.GetUniverseSave(_id).SetBestScore(_bestScore);
        universes.Save();
        // The cloud reports signed in for the whole round.
        CloudOnce.Cloud.StandInSignedIn = true;
        Boot();
        // The card is selected by its index in the universe list, then Play is pressed.
        Run("seconds 6", "press Switch SelectItem " + Universes.UniverseList.Instance.List.FindIndex(_data => _data.Title == _title), "seconds 1", "press Switch ButtonSelect");
        // At most 600 frames are allowed for the round to start. The title check below fails if it
        // never did.
        for (int i = 0; i < 600 && !Game.OnStateRun; i++)
        {
            Engine.Frame();
        }
        Assert.Equal(_title, Core.Instance.CurrentUniverse.UniversData.Title);
    }

    /// <summary>Ends the round: an obstacle (a body segment with its DeathCollider) on the head.</summary>
    static void Die()
    {
        Object.Instantiate(Resources.Load<GameObject>("Players/Body")).transform.position = Player.CollisionCenterPosition;
        // Two frames let the collision reach the game state.
        Run("frames 2");
    }

    /// <summary>Steers with one finger, for a frame, toward the nearest food outside the turning circles.</summary>
    static void SteerToFood()
    {
        Transform player = Player.transform;
        // Food with a disabled collider is skipped. So is food inside either turning circle,
        // radius 1.4 and centred 1.4 to each side, since it can't be reached by turning. Example:
        // food 0.5 right and 0.5 ahead lies about 1.03 from the right centre, so it is skipped.
        // With no food left, the zero vector steers straight.
        Vector3 toFood = Object.FindObjectsOfType<Food>().Where(_food => _food.GetComponent<Collider>().enabled)
            .Select(_food => _food.transform.position - player.position)
            .Where(_to => (_to - player.right * 1.4f).magnitude > 1.4f && (_to + player.right * 1.4f).magnitude > 1.4f)
            .OrderBy(_to => _to.sqrMagnitude).FirstOrDefault();
        float side = Vector3.Dot(toFood, player.right);
        // Relative to the 540 press used in these tests, 700 steers right and 380 steers left. A
        // dead zone of 0.1 keeps the finger centred when the food lies nearly ahead.
        Run("touch move " + (side > 0.1f ? 700 : side < -0.1f ? 380 : 540) + " 1000", "frames 1");
    }

    /// <summary>
    /// A three-frame press without movement counts as a tap.
    /// </summary>
    static void Tap() => Run("touch down 540 1000", "frames 3", "touch up", "frames 2");

    /// <summary>
    /// Puts the player on the surface the given distance before a prop, where the scene placed it, heading at the
    /// prop's front; its path is laid behind it as at the round's start.
    /// </summary>
    static void Before(Component _prop, float _distance)
    {
        Transform player = Player.transform;
        // The player keeps its distance from the centre and moves above the prop.
        player.position = _prop.transform.position.normalized * player.position.magnitude;
        // The player faces against the prop's front, with its up along the surface normal.
        player.rotation = Quaternion.LookRotation(-_prop.transform.forward, player.position);
        // The player is moved back along the surface by the arc distance divided by the radius.
        // Example: distance 2 on radius 10 is 0.2 rad, about 11.46°.
        player.RotateAround(Vector3.zero, player.right, -_distance / player.position.magnitude * Mathf.Rad2Deg);
        // Through reflection the private path is replaced and rebuilt, so the body trails from the
        // new spot.
        typeof(Player).GetField("path", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Player, new Players.Path(Game.PathMagnitudeSave));
        typeof(Player).GetMethod("PathCreateInitial", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Player, null);
    }

    [Fact]
    public void RoundEatsGrowsScoresChainsAndLevelsUp()
    {
        Play("Garden", 1, 1);
        // Collisions are off so that steering mistakes can't end the round.
        Player.CollisionActivate(false);
        Run("touch down 540 1000");
        int chain = 0, expected = 0;
        float lastBite = float.NegativeInfinity;
        bool celebrated = false;
        // The loop stops at 70 food or after 12000 frames.
        for (int frame = 0; frame < 60 * 200 && Game.FoodAte < 70; frame++)
        {
            int foodAte = Game.FoodAte;
            SteerToFood();
            if (Game.FoodAte > foodAte)
            {
                // A bite within 1 s of the last one extends the chain; otherwise the chain
                // restarts at 1.
                chain = lastBite + 1f > Time.CurrentPlay ? chain + 1 : 1;
                lastBite = Time.CurrentPlay;
                // Each bite scores the chain length, plus 10 at the 30th food and 20 at the 70th.
                // Example: three quick bites score 1 + 2 + 3 = 6.
                expected += chain + (Game.FoodAte == 30 ? 10 : Game.FoodAte == 70 ? 20 : 0);
                Assert.Equal(expected, Game.Score);
                Assert.Equal(Game.FoodAte < 30 ? 0 : Game.FoodAte < 70 ? 1 : 2, Game.Level);
                // Size grows by one per food and restarts at each level. At 35 food it is the
                // start size plus 5.
                Assert.Equal(Game.PlayerSizeStart + (Game.FoodAte < 30 ? Game.FoodAte : Game.FoodAte < 70 ? Game.FoodAte - 30 : 0), Player.Size);
                Assert.True(Object.FindObjectsOfType<Food>().Length <= 16);
                // The best score is 1, so the first score above it celebrates a new highscore.
                if (!celebrated && Game.Score > 1)
                {
                    celebrated = true;
                    Assert.Contains(Object.FindObjectsOfType<Utils.Behaviours.Comment>(), _comment => _comment.gameObject.GetComponentInChildren<TMPro.TMP_Text>().text == "Highscore!");
                    Assert.True(Engine.Find<Confettis.Confetti>().GetComponent<ParticleSystem>().isPlaying);
                }
            }
        }
        Assert.Equal(70, Game.FoodAte);
        Assert.True(celebrated);
        Assert.True(Game.ScoreSpeedFactor > 1f);
    }

    [Fact]
    public void BulletTimeSlowsTheClockForItsDurationThenReloads()
    {
        Play("Bullet Time", 4);
        Tap();
        Run("seconds 1");
        // The power slows the clock below 0.3 within 1 s, and it is back above 0.95 three seconds
        // later.
        Assert.True(Time.Speed < 0.3f);
        Run("seconds 3");
        Assert.True(Time.Speed > 0.95f);
        Assert.False(Player.Power.PowerPercent >= 1f);
        Run("seconds 5");
        // The power is not yet full after 4 s but is full by 9 s, and it can fire again.
        Assert.Equal(1f, Player.Power.PowerPercent);
        Tap();
        Run("seconds 1");
        Assert.True(Time.Speed < 0.3f);
    }

    [Fact]
    public void DashSpeedsUpAndClearsSpiderwebs()
    {
        Play("Spider Web", 5);
        Spiderweb web = Engine.Find<Spiderweb>();
        Assert.True(web.Activated);
        Tap();
        Before(web, 2f);
        bool cleared = false;
        // The loop records whether the web was ever deactivated during the dash.
        for (int i = 0; i < 60; i++)
        {
            Run("frames 1");
            cleared |= !web.Activated;
        }
        Assert.Equal(3f, Player.SpeedMoveFactor);
        Assert.True(cleared);
        Assert.True(Game.OnStateRun);
        // Collisions are off so that the 3 s wait for the dash to end can't kill the player.
        Player.CollisionActivate(false);
        Run("seconds 3");
        Assert.Equal(1f, Player.SpeedMoveFactor);
    }

    [Theory]
    [InlineData("Spider Web", 5, "Spiderweb")]
    [InlineData("Fireball", 3, "Building")]
    [InlineData("Ghost", 2, "Log")]
    public void PropsKill(string _title, int _id, string _prop)
    {
        Play(_title, _id);
        Before(Object.FindObjectsOfType<Transform>().First(_transform => _transform.name == _prop), 1.5f);
        Run("seconds 1");
        // Dying and dead both count.
        Assert.True(Game.OnStateOnDeath || Game.OnStateDeath);
    }

    [Fact]
    public void FireballWrecksBuildings()
    {
        Play("Fireball", 3);
        DestructiveBuilding building = Engine.Find<DestructiveBuilding>();
        Before(building, 2.5f);
        Tap();
        Run("seconds 2");
        // The wrecked building has no collider and swaps its first child for its second, and the
        // round goes on.
        Assert.False(building.GetComponent<Collider>().enabled);
        Assert.False(building.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(building.transform.GetChild(1).gameObject.activeSelf);
        Assert.True(Game.OnStateRun);
    }

    [Fact]
    public void GhostPassesThroughObstaclesUntilTheyAreClear()
    {
        Play("Ghost", 2);
        Tap();
        Before(Engine.Find<Bark>(), 1f);
        bool inside = false;
        for (int i = 0; i < 60; i++)
        {
            Run("frames 1");
            // The loop records that the player overlapped the obstacle without dying.
            inside |= Player.InCollision;
        }
        Assert.True(inside);
        Assert.True(Game.OnStateRun);
        Run("seconds 3");
        // Once the power has ended, an obstacle kills again.
        Die();
        Assert.True(Game.OnStateOnDeath || Game.OnStateDeath);
    }

    [Fact]
    public void SnowmanDropsAPropAndShrinks()
    {
        Play("Snowman", 6);
        Run("seconds 5");
        Assert.Equal(1f, Player.Power.PowerPercent);
        int size = Player.Size;
        Tap();
        // The tap costs two segments at once and drops a SnowmanProps death collider.
        Assert.Equal(size - 2, Player.Size);
        Assert.NotNull(Object.FindObjectsOfType<DeathColliders.DeathCollider>().FirstOrDefault(_prop => _prop.name.StartsWith("SnowmanProps")));
        Run("seconds 3.1");
        for (int i = 0; i < 60; i++)
        {
            Run("frames 1");
            // Size never falls to 2 or below while power is left.
            Assert.True(Player.Size > 2 || Player.Power.PowerPercent == 0f);
        }
    }

    [Fact]
    public void PropsFollowTheGameState()
    {
        Play("Ghost", 2);
        Player.CollisionActivate(false);
        Bark log = Engine.Find<Bark>();
        Animator logAnimator = log.GetComponent<Animator>();
        Assert.True(Triggered(logAnimator, "Play"));
        Vector3 from = log.transform.position;
        Run("seconds 1");
        Assert.NotEqual(from, log.transform.position);

        // Focus loss disables the prop's animator within two frames and freezes its movement.
        Run("focus false", "frames 2");
        Assert.False(logAnimator.enabled);
        from = log.transform.position;
        Run("frames 10");
        Assert.Equal(from, log.transform.position);
        Run("focus true", "seconds 5");
        Assert.True(logAnimator.enabled);

        FallingBox box = Engine.Find<FallingBox>();
        Assert.True(box.transform.GetChild(0).gameObject.activeSelf);
        // Ten seconds later the falling box has swapped its first child for its second.
        Run("seconds 10");
        Assert.True(box.transform.GetChild(1).gameObject.activeSelf);

        Player.CollisionActivate(true);
        Die();
        Run("frames 2");
        // Death sends the prop back to Idle.
        Assert.True(Triggered(logAnimator, "Idle"));
    }

    [Fact]
    public void DeathSavesTheRound()
    {
        Play("Garden", 1, 0, 2);
        Run("touch down 540 1000");
        // The loop steers until two food are eaten, or for up to 3600 frames.
        for (int i = 0; i < 3600 && Game.FoodAte < 2; i++)
        {
            SteerToFood();
        }
        int score = Game.Score;
        Die();
        Assert.True(Engine.Find<Cores.Cameras.CameraDeath>().gameObject.activeSelf);
        // Declining the rewind lets the round's results be saved within the 3 seconds.
        Run("seconds 2", "press Rewind ButtonNo", "seconds 3");
        Cores.Saves.Universe.UniverseSave garden = Cores.Saves.Manager.SaveUniverse.GetUniverseSave(1);
        Assert.Equal(score, garden.BestScore);
        Assert.Equal(2, garden.FoodAte);
        // 2 games before plus this round gives 3, and the coins equal the score.
        Assert.Equal(3, Cores.Saves.Manager.SaveUser.NumberGame);
        Assert.Equal(score, Cores.Saves.Manager.SaveUser.Coin);
        Assert.Equal(score, CloudOnce.Cloud.Leaderboards.Scores["leaderboard_garden"]);
        Assert.Equal(2, GooglePlayGames.PlayGamesPlatform.AchievementSteps["achievement_garden"]);
        // No world unlocks in this round, and the cloud games counter stays 0. The unlocking round
        // below writes it.
        Assert.Equal(-1, Game.UnlockWithHighscore);
        Assert.Equal(0, CloudNumberGame);
    }

    [Fact]
    public void DeathUnlockingAWorldSavesToCloudAndTheBonusDoublesCoins()
    {
        Play("Garden", 1, 30);
        Game.SetBonusMultiplicator();
        Run("touch down 540 1000");
        for (int i = 0; i < 3600 && Game.FoodAte < 1; i++)
        {
            SteerToFood();
        }
        Die();
        Run("seconds 2", "press Rewind ButtonNo", "seconds 3");
        // With a best score of 30 already in Garden, the death unlocks list index 2.
        Assert.Equal(2, Game.UnlockWithHighscore);
        Assert.True(Core.Instance.UniverseList.List[2].Unlocked);
        // One food scores 1, and the bonus doubles it to 2 coins. The default 1 game plus this
        // round gives the cloud counter of 2.
        Assert.Equal(2, Cores.Saves.Manager.SaveUser.Coin);
        Assert.Equal(2, CloudNumberGame);
    }
}
