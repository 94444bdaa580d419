/*
 * Plays each boss's Easy battle in the test engine and checks the damage its special phase deals
 * or blocks. Fight picks the first Easy battle whose opponent prefab is the named boss, opens the
 * battle screen and returns the boss's behaviour. RunUntil then steps frames at 60 per second
 * until a condition holds. On each frame it refreshes the shared _battle reference, zeroes
 * critical and defense chances on both sides, and presses attack and Go whenever they show, so
 * rounds advance without help. Tests pass an onFrame action to tap or drag during a phase, and
 * Dispose fails the test if the engine recorded any exception.
 */
using System;
using System.IO;
using System.Linq;
using RallaLia.DiceBreaker;
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Encounter;
using RallaLia.DiceBreaker.Screens;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The Easy battle against each boss, its prefab from the example, played round after round with
/// the player attacking until the boss's phase shows; then the player does what the phase asks.
/// Hits are made neither critical nor defended, so each deals its damage exactly.
/// </summary>
public class BossTests : IDisposable
{
    /// <summary>
    /// Screen point given with every tap; the fireball duel also compares boss fireball x positions
    /// with its x.
    /// </summary>
    private static readonly Vector2 Tap = new Vector2(540f, 960f);
    /// <summary>
    /// Fresh data folder for this test; Dispose deletes it with everything in it.
    /// </summary>
    private readonly string _folder = TestGame.NewDataFolder();
    /// <summary>
    /// Set from BattleManager.Instance on every RunUntil frame, so it stays null until the battle
    /// screen has made its manager; PlayerLife and OpponentLife read through it.
    /// </summary>
    private BattleManager _battle;

    public BossTests()
    {
        TestGame.StartInCore();
        // Seeding after the start makes the battle's random draws, and so the order of boss
        // attacks and defenses, the same on every run.
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        // The exceptions are copied before Reset and asserted only after the folder is deleted, so
        // a failing test still leaves no data behind.
        Exception[] exceptions = Engine.Exceptions.ToArray();
        Engine.Reset();
        Directory.Delete(_folder, true);
        Assert.Empty(exceptions);
    }

    private float PlayerLife { get { return _battle.PlayerTurnData.Life; } }

    private float OpponentLife { get { return _battle.OpponentTurnData.Life; } }

    /// <summary>
    /// Searches every Easy episode's battles; First throws if no battle uses a prefab named
    /// "Opponents/" plus the boss, which ends the test at once.
    /// </summary>
    private OpponentBehaviour Fight(string boss)
    {
        RallaLia.DiceBreaker.Core.Battle battle = GameManager.Instance.GetEpisodes(DificultyLevel.Easy).SelectMany(e => e.Episode.Battles)
            .First(b => GameManager.Instance.GetOpponentData(b.OpponentId).Prefab == "Opponents/" + boss);
        ScreensManager.Instance.NavigateTo(typeof(BattleScreen), new BattleContext(battle, DificultyLevel.Easy));
        // Waits for both the manager and its opponent behaviour, because tests read the boss's
        // attack and defense components from the returned object.
        RunUntil(() => _battle != null && _battle.OpponentBehaviour != null);
        return _battle.OpponentBehaviour;
    }

    /// <summary>
    /// done is checked before each frame, so a condition already true steps nothing; onFrame runs
    /// after the automatic clicks and before the frame is stepped.
    /// </summary>
    private void RunUntil(Func<bool> done, Action onFrame = null)
    {
        for (int frame = 0; !done(); frame++)
        {
            // 60 * 600 is 36000 frames, ten minutes of game time at 60 frames per second, after
            // which the test fails.
            Assert.True(frame < 60 * 600, "The phase did not come.");
            _battle = BattleManager.Instance;
            // Before the battle has set up its turn data there is nothing to press, so the frame
            // is only stepped.
            if (_battle != null && _battle.PlayerTurnData != null)
            {
                foreach (CharacterStatistics statistics in new[] { _battle.PlayerTurnData.Statistics, _battle.OpponentTurnData.Statistics })
                {
                    // Set on both sides on every frame so each hit deals exactly its base damage,
                    // which the exact life checks in the tests depend on.
                    statistics.CriticalDamageChance = statistics.DefenseChance = 0f;
                }
                // Choosing attack whenever offered and then confirming the dice result with Go
                // keeps the rounds going until the wanted phase comes.
                if (_battle.BtnSelectAttack.gameObject.activeInHierarchy)
                {
                    Engine.Click(_battle.BtnSelectAttack.gameObject);
                }
                if (_battle.DiceThrowResultsControls.gameObject.activeInHierarchy)
                {
                    Engine.Click(_battle.DiceThrowResultsControls.GoButton.gameObject);
                }
                if (onFrame != null)
                {
                    onFrame();
                }
            }
            Engine.Step(1f / 60f);
        }
    }

    /// <summary>
    /// Object.FindObjectsOfType returns only active objects, so a sumo, skull or fireball that has
    /// been switched off drops out of the counts; with no filter every found object is kept.
    /// </summary>
    private static T[] Active<T>(Func<T, bool> which = null) where T : Object
    {
        return Object.FindObjectsOfType<T>().Where(which ?? (t => true)).ToArray();
    }

    [Fact]
    public void FatGuy_EachSumoOnTheHeroMakesTheHitsHalfAsHeavyAgain_ASwipeUpThrowsItOff()
    {
        var attack = Fight("FatGuy").GetComponent<FatGuyAttack>();
        // Capping the sumos at two keeps the wait and the expected damage small and fixed.
        attack.MaxSumos = 2;
        Animator hero = attack.ChibiDiceRangerAvatar.GetComponent<Animator>();
        // Sumos still falling when the second lands land too: wait until all are on the hero.
        Func<int> sumos = () => Active<SwipeSumo>().Length;
        // Each sumo on the hero adds 0.5 to the animator's WEIGHT, so with two sumos the wait ends
        // at WEIGHT 1 and two active sumos.
        RunUntil(() => hero.GetFloat("WEIGHT") >= 1f && hero.GetFloat("WEIGHT") * 2f == sumos());
        float life = PlayerLife;
        RunUntil(() => PlayerLife < life);
        // The expected loss is Damage * 0.5 * 1.5 to the power of the sumo count; with two sumos
        // and a damage of 10 that is 10 * 0.5 * 2.25 = 11.25.
        Assert.Equal(life - _battle.OpponentTurnData.Statistics.Damage * 0.5f * Mathf.Pow(1.5f, sumos()), PlayerLife, 3);

        SwipeSumo sumo = Active<SwipeSumo>()[0];
        // An upward drag throws the sumo off: it is deactivated, and WEIGHT falls to half of those
        // left, 0.5 for the one remaining.
        Engine.Drag(sumo.gameObject, new Vector2(540f, 900f), new Vector2(600f, 1500f));
        Assert.False(sumo.gameObject.activeSelf);
        Assert.Equal(sumos() / 2f, hero.GetFloat("WEIGHT"));

        // Thrown up and to the left, it flies as far the other way, and is back in the pool.
        sumo = Active<SwipeSumo>()[0];
        // The start point is set five units right of where the sumo stands before it is dragged up
        // and left; one second of game time is then run for its flight.
        sumo.StartPosition.x = sumo.transform.localPosition.x + 5f;
        Engine.Drag(sumo.gameObject, new Vector2(540f, 900f), new Vector2(300f, 1500f));
        float end = Time.time + 1f;
        RunUntil(() => Time.time > end);
        Assert.False(sumo.gameObject.activeSelf);
    }

    [Fact]
    public void FatGuy_TheCarTakesItsHits_ThenASwipeToTheLeftDrivesItOffTheFatGuy()
    {
        var defense = Fight("FatGuy").GetComponent<FatGuyDefense>();
        // The car's hit target opens first; until ProtectorHits taps have landed the fresh car
        // must stay shown.
        RunUntil(() => defense.ProtectorHitTarget.IsEnabled);
        float life = OpponentLife;
        for (int i = 0; i < defense.ProtectorHits; i++)
        {
            Assert.True(defense.FreshCar.activeSelf && !defense.DamagedCar.activeSelf);
            Engine.PointerDown(defense.ProtectorHitTarget.gameObject, Tap);
        }
        Assert.True(defense.DamagedCar.activeSelf && !defense.FreshCar.activeSelf);
        // A swipe to the right does not move the car, so the boss's own target stays closed; only
        // the swipe to the left opens it.
        Engine.Drag(defense.ProtectorSwipeTarget.gameObject, new Vector2(100f, 960f), new Vector2(900f, 960f));
        Assert.False(defense.Target.IsEnabled);
        Engine.Drag(defense.ProtectorSwipeTarget.gameObject, new Vector2(900f, 960f), new Vector2(100f, 960f));
        Engine.PointerDown(defense.Target.gameObject, Tap);
        // With the car gone, one tap on the boss costs it exactly the player's damage.
        Assert.Equal(life - _battle.PlayerTurnData.Statistics.Damage, OpponentLife, 3);
    }

    [Fact]
    public void MadScientist_ARocketPushedUpFallsBack_OneThatReachesItsEndKnocksThePlayerOut()
    {
        OpponentBehaviour scientist = Fight("MadScientist");
        // With its standard attack slot left empty, the scientist launches the rocket each time,
        // also where the draw picks the empty slot, as the first one does after seed 2.
        ((MadScientistBehaviour)scientist).StandardAttack = null;
        // The draw depends on the random sequence from this point, so the seed is set after the
        // slot is emptied and the battle has opened.
        UnityEngine.Random.InitState(2);
        Rocket rocket = scientist.GetComponent<MadScientistAttack>().Rocket;
        RunUntil(() => rocket.gameObject.activeInHierarchy);
        // One second of flight lets the shaker build an intensity to compare with; one frame after
        // an upward drag it must be lower.
        Engine.Run(1f);
        float closeness = rocket.RocketShaker.Intensity;
        Engine.Drag(rocket.gameObject, new Vector2(540f, 600f), new Vector2(540f, 700f));
        Engine.Step(1f / 60f);
        Assert.True(rocket.RocketShaker.Intensity < closeness);

        // Left alone, the rocket ends the battle by setting the player's life to exactly -100,
        // which is what this waits for.
        RunUntil(() => PlayerLife == -100f);
        RunUntil(() => Object.FindObjectOfType<BattleSummaryScreen>() != null);
        // The lost battle's summary shows GetCash(false); the knock-out win test below checks
        // GetCash(true) instead.
        Assert.Equal(_battle.Summary.GetCash(false).ToString(), Object.FindObjectOfType<BattleSummaryScreen>().CashLabel.text);
    }

    [Fact]
    public void MasterOfPuppets_SkullsTappedInFlightDoNoHarm_SkullsLeftAloneHitThePlayer()
    {
        Fight("MasterOfPuppets");
        // The first round taps every skull, the second taps none, so one battle covers both
        // outcomes.
        foreach (bool tapped in new[] { true, false })
        {
            RunUntil(() => Active<FlyingSkull>().Length > 0);
            float life = PlayerLife, damage = _battle.OpponentTurnData.Statistics.Damage;
            RunUntil(() => Active<FlyingSkull>().Length == 0, () =>
            {
                // When tapping, every active skull is pressed on every frame until none are left.
                foreach (FlyingSkull skull in tapped ? Active<FlyingSkull>() : new FlyingSkull[0])
                {
                    Engine.PointerDown(skull.gameObject, Tap);
                }
            });
            Assert.Equal(tapped, PlayerLife == life);
            // The loss is a whole number of hits, for example three untapped skulls at a damage of
            // 10 take 30, which leaves no remainder.
            Assert.Equal(0f, (life - PlayerLife) % damage, 3);
        }
    }

    [Fact]
    public void MasterOfPuppets_TheProtectorWearsDownUnderTheHitsUntilItsLifeIsGone_ThenTheMasterIsOpen()
    {
        var defense = Fight("MasterOfPuppets").GetComponent<MasterOfPuppetsDefense>();
        // The wear shown is the boss's own, not the prefab's.
        Assert.Same(defense.ProtectorTargetAvatar.transform, defense.ProtectorDamageIndicators[0].Target.transform.parent);
        RunUntil(() => defense.ProtectorHitTarget.IsEnabled);
        float life = OpponentLife, damage = _battle.PlayerTurnData.Statistics.Damage;
        // The protector's life comes from the Easy balance table and is worn down by the player's
        // damage per tap.
        float protector = GameManager.Instance.GetMasterOfPuppetsDefense_ProtectorHits(DificultyLevel.Easy);
        for (float left = protector; left > 0f; left -= damage)
        {
            Assert.False(defense.Target.IsEnabled);
            // The first wear indicator appears once less than two thirds of the protector's life
            // is left; with 40 life and a damage of 10 it is off at 40 and 30 and on at 20 and 10.
            Assert.Equal(left / protector < 2f / 3f, defense.ProtectorDamageIndicators[0].Target.enabled);
            Engine.PointerDown(defense.ProtectorHitTarget.gameObject, Tap);
        }
        // After the last tap the second wear indicator shows, the protector's target closes, and
        // the boss has lost no life.
        Assert.True(defense.ProtectorDamageIndicators[1].Target.enabled && !defense.ProtectorHitTarget.IsEnabled);
        Assert.Equal(life, OpponentLife);
        Engine.PointerDown(defense.Target.gameObject, Tap);
        Assert.Equal(life - damage, OpponentLife, 3);
    }

    [Fact]
    public void MegaLeader_ABulletThatArrivesHitsAsACritical_BulletsTappedFallHarmlessly()
    {
        Fight("MegaLeader");
        RunUntil(() => Active<FlyingBullet>().Length > 0);
        float life = PlayerLife;
        // The first bullet gets through; from its hit on, every bullet is tapped.
        RunUntil(() => Active<FlyingBullet>().Length == 0, () =>
        {
            // Bullets are tapped only once PlayerLife has dropped below its starting value.
            foreach (FlyingBullet bullet in PlayerLife < life ? Active<FlyingBullet>() : new FlyingBullet[0])
            {
                Engine.PointerDown(bullet.BulletHitTarget.gameObject, Tap);
            }
        });
        // The single bullet that got through counts as a critical and costs twice the boss's
        // damage.
        Assert.Equal(life - 2f * _battle.OpponentTurnData.Statistics.Damage, PlayerLife, 3);
    }

    [Fact]
    public void MegaLeader_TheLivingWallTakesTheHits_DraggedAsideItOpensTheLeaderUntilItComesBack()
    {
        var defense = Fight("MegaLeader").GetComponent<MegaLeaderDefense>();
        Transform wall = defense.Wall.transform;
        // The wall must be centred and the boss unshielded, so the later hit on the leader is
        // checked at full damage.
        RunUntil(() => defense.WallHitTarget.IsEnabled && wall.localPosition.x == 0f && !_battle.OpponentTurnData.ShieldIsActive);
        float life = OpponentLife;
        Engine.PointerDown(defense.WallHitTarget.gameObject, Tap);
        Assert.Equal(life, OpponentLife);
        Assert.False(defense.Target.IsEnabled);

        // A 200-pixel drag to the right moves the wall aside; after one frame the leader's target
        // can be hit.
        Engine.Drag(wall.gameObject, new Vector2(540f, 960f), new Vector2(740f, 960f));
        Engine.Step(1f / 60f);
        Engine.PointerDown(defense.Target.gameObject, Tap);
        Assert.Equal(life - _battle.PlayerTurnData.Statistics.Damage, OpponentLife, 3);
        // After 2.5 seconds the wall is back, taking the hits again while the leader's target is
        // closed.
        Engine.Run(2.5f);
        Assert.True(defense.WallHitTarget.IsEnabled && !defense.Target.IsEnabled);
    }

    [Fact]
    public void Tetrahedron_EachHitDrawsTheDigitShown_TheLastOneMultipliesTheNextAttack()
    {
        OpponentBehaviour boss = Fight("Tetrahedron");
        var defense = boss.GetComponent<TetrahedronDefense>();
        MeshRenderer[] digits = { defense.Digit1, defense.Digit2, defense.Digit3, defense.Digit4 };
        RunUntil(() => defense.Target.IsEnabled);
        // Each tap on the boss shows the next digit; tapping stops once the fourth is shown.
        while (!defense.Digit4.enabled)
        {
            Engine.PointerDown(defense.Target.gameObject, Tap);
            Assert.Single(digits, d => d.enabled);
            // Exactly one digit is shown, and the attack modifier equals its place, so Digit2
            // shown means a modifier of 2.
            Assert.Equal(Array.FindIndex(digits, d => d.enabled) + 1f, boss.GetComponent<TetrahedronAttack>().AttackModifire);
        }
        float life = PlayerLife;
        RunUntil(() => PlayerLife < life);
        // The next attack hits with the last digit's multiplier, four times the boss's damage.
        Assert.Equal(life - 4f * _battle.OpponentTurnData.Statistics.Damage, PlayerLife, 3);
    }

    [Fact]
    public void FakeDiceBreaker_TheMummyShrugsOffTaps_ItsCutsUnwrapTheFakeDiceBreaker()
    {
        OpponentBehaviour boss = Fight("FakeDiceBreaker");
        var defense = boss.GetComponent<FakeDiceBreakerDefense>();
        RunUntil(() => defense.MummyHitTarget.IsEnabled);
        float life = OpponentLife;
        // The tap on the mummy takes no life; only the cuts below wear it down.
        Engine.PointerDown(defense.MummyHitTarget.gameObject, Tap);
        for (int i = 0; i < defense.ProtectorHits; i++)
        {
            Assert.False(boss.TargetAvatar.activeSelf || defense.Target.IsEnabled);
            // Each cut is a diagonal drag across the mummy; before each one the boss stays hidden
            // and its target closed.
            Engine.Drag(defense.MummyCutTarget.gameObject, new Vector2(300f, 1100f), new Vector2(800f, 800f));
        }
        // After ProtectorHits cuts the boss is shown and the mummy's hit target closes, still with
        // no life lost.
        Assert.True(boss.TargetAvatar.activeSelf && !defense.MummyHitTarget.IsEnabled);
        Assert.Equal(life, OpponentLife);
        Engine.PointerDown(defense.Target.gameObject, Tap);
        Assert.Equal(life - _battle.PlayerTurnData.Statistics.Damage, OpponentLife, 3);
    }

    /// <summary>
    /// The contacts come from the stand-in's frames, in the duel's layout of the example: the
    /// player's shots fly up from the centre, the boss's fall a little to its sides.
    /// </summary>
    [Fact]
    public void FakeDiceBreaker_FireballsThatMeetCancel_AFireballThatGetsThroughHitsTheOtherSide()
    {
        FireballsAttack duel = Fight("FakeDiceBreaker").GetComponent<FakeDiceBreakerAttack>().Fireballs;
        Func<bool, Fireball[]> fireballs = player => Active<Fireball>(f => f.IsPlayerFireball == player);
        // The boss's lowest fireball still to meet a shot, in line with it.
        Func<Fireball> inLine = () => fireballs(false).Where(f => Mathf.Abs(f.transform.position.x - Tap.x) < 1f && f.transform.position.y > -6f)
            .OrderBy(f => f.transform.position.y).FirstOrDefault();
        // Waits until the duel is open, there is ammo, and a boss fireball is in line with the tap
        // and not yet too low.
        RunUntil(() => duel.gameObject.activeInHierarchy && duel.Ammo.Value > 0 && inLine() != null);
        Fireball theirs = inLine();
        float opponent = OpponentLife;
        Engine.PointerDown(duel.gameObject, Tap);
        // Single fails unless the tap fired exactly one player fireball.
        Fireball mine = fireballs(true).Single();
        RunUntil(() => !mine.gameObject.activeSelf);
        // The two fireballs cancel each other: both are gone and the boss keeps its life.
        Assert.False(theirs.gameObject.activeSelf);
        Assert.Equal(opponent, OpponentLife);

        // Shooting whenever there is ammo, a later shot gets through and costs the boss exactly
        // the player's damage.
        RunUntil(() => OpponentLife < opponent, () =>
        {
            if (duel.Ammo.Value > 0)
            {
                Engine.PointerDown(duel.gameObject, Tap);
            }
        });
        Assert.Equal(opponent - _battle.PlayerTurnData.Statistics.Damage, OpponentLife, 3);
        float player = PlayerLife;
        RunUntil(() => PlayerLife < player);
        // The boss's hit comes while the duel is still open and costs the player exactly the
        // boss's damage.
        Assert.True(duel.gameObject.activeInHierarchy);
        Assert.Equal(player - _battle.OpponentTurnData.Statistics.Damage, PlayerLife, 3);

        // Once the time is out, neither the fireballs in flight nor a tap hits any more.
        Action shoot = () => Engine.PointerDown(duel.gameObject, Tap);
        RunUntil(() => _battle.Timer.Value <= 0f, shoot);
        // The lives are recorded after the timer reaches zero; tapping goes on until the duel
        // closes, and both must stay unchanged.
        player = PlayerLife;
        opponent = OpponentLife;
        RunUntil(() => !duel.gameObject.activeInHierarchy, shoot);
        Assert.Equal(player, PlayerLife);
        Assert.Equal(opponent, OpponentLife);
    }

    [Fact]
    public void FakeDiceBreaker_TheBeamsBlendDecidesTheWinner_TheLoserTakesASuperCritical()
    {
        Collider2D beam = Fight("FakeDiceBreaker").GetComponent<FakeDiceBreakerAttack>().MegaBlast.GetComponent<Collider2D>();
        RunUntil(() => beam.enabled);
        float opponent = OpponentLife;
        // Tapping the beam on every frame while it is on wins the blend, and the boss loses five
        // times the player's damage.
        RunUntil(() => !beam.enabled, () => Engine.PointerDown(beam.gameObject, Tap));
        Assert.Equal(opponent - 5f * _battle.PlayerTurnData.Statistics.Damage, OpponentLife, 3);

        RunUntil(() => beam.enabled);
        float player = PlayerLife;
        // The next beam, left alone, is lost, and the player takes five times the boss's damage.
        RunUntil(() => !beam.enabled);
        Assert.Equal(player - 5f * _battle.OpponentTurnData.Statistics.Damage, PlayerLife, 3);
    }

    [Fact]
    public void FakeDiceBreaker_KnockedOutInItsOwnDuel_FallsWithAKOAndThePlayerWins()
    {
        OpponentBehaviour boss = Fight("FakeDiceBreaker");
        Collider2D beam = boss.GetComponent<FakeDiceBreakerAttack>().MegaBlast.GetComponent<Collider2D>();
        RunUntil(() => beam.enabled);
        // With one life left the boss is knocked out by the player's winning blast.
        _battle.OpponentTurnData.Life = 1f;
        // The timer waits for the KO, not below the 0 that the beam's win sets.
        RunUntil(() => !beam.enabled, () =>
        {
            Assert.True(_battle.Timer.Value >= 0f);
            Engine.PointerDown(beam.gameObject, Tap);
        });
        // The battle must show the KO sprite and then the summary, rather than ending on the
        // timer.
        RunUntil(() => _battle.BattleInfo.KOSprite.enabled);
        RunUntil(() => Object.FindObjectOfType<BattleSummaryScreen>() != null);
        // The two cash values differ, so a label matching GetCash(true) proves the summary counted
        // a win.
        Assert.NotEqual(_battle.Summary.GetCash(false), _battle.Summary.GetCash(true));
        Assert.Equal(_battle.Summary.GetCash(true).ToString(), Object.FindObjectOfType<BattleSummaryScreen>().CashLabel.text);
    }
}
