/*
 * Drives whole battles through the game's screens in a simulated engine and checks what they lead
 * to: the win reward and its doubling, a loss, a surrender, potions and shields, and the main
 * menu's start. Each test begins from the state TestGame.StartInCore leaves, with a fixed random
 * seed and the comic screen replaced by ComicStandIn so the context handed to it can be read back.
 * Dispose resets the engine and deletes the test's data folder. Play is the shared loop: it steps
 * the engine one frame at a time, lets the test inspect the battle, clicks the chosen action and
 * Go, and taps the opponent whenever its target is enabled, until a summary screen appears. After
 * that, tests click through the summary screens with Engine.Run between clicks so each transition
 * can finish.
 */
using System;
using System.IO;
using RallaLia.DiceBreaker;
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Encounter;
using RallaLia.DiceBreaker.Screens;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Takes the comic screen's place and keeps the context it was given.
/// </summary>
public class ComicStandIn : GameScreen
{
    /// <summary>
    /// Set only by OnNavigateTo; the surrender test casts it to CutsceneContext to see which
    /// summary the comic would go on to.
    /// </summary>
    public object Context;

    public override bool AddMeToNavigationHistory { get { return false; } }

    public override void OnNavigateTo(object context)
    {
        Context = context;
    }
}

public class BattleTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own folder, and Dispose
    /// deletes it.
    /// </summary>
    private readonly string _folder = TestGame.NewDataFolder();
    /// <summary>
    /// The one position used for every pointer-down, on opponent targets and on the clock alike.
    /// </summary>
    private readonly Vector2 _tap = new Vector2(540f, 960f);

    /// <summary>
    /// The game as the splash screen leaves it, with the example's scenes and the standard
    /// opponent; the comic screen is stood in for.
    /// </summary>
    public BattleTests()
    {
        TestGame.StartInCore();
        SceneManager.RegisterScene(typeof(ComicScreen).Name, () => new GameObject("Comic").AddComponent<ComicStandIn>());
        // Fixed seed so dice and other random outcomes repeat from run to run.
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        Engine.Reset();
        // Removes the folder together with everything in it.
        Directory.Delete(_folder, true);
    }

    private static GameManager Game { get { return GameManager.Instance; } }

    /// <summary>
    /// The first battle of the first Easy episode; tests change this episode's battles and opponent
    /// in place, which is why each test needs the fresh game the constructor builds.
    /// </summary>
    private static Episode FirstEpisode { get { return Game.GetEpisodes(DificultyLevel.Easy)[0].Episode; } }

    private static T Navigate<T>(object context) where T : GameScreen
    {
        // Half a second of engine time lets the screen load; FindObjectOfType returns null if it
        // has not appeared.
        ScreensManager.Instance.NavigateTo(typeof(T), context);
        Engine.Run(0.5f);
        return Object.FindObjectOfType<T>();
    }

    private static BattleManager StartBattle()
    {
        ScreensManager.Instance.NavigateTo(typeof(BattleScreen), new BattleContext(FirstEpisode.Battles[0], DificultyLevel.Easy));
        // Five seconds covers the battle's opening, and an active surrender button is taken as the
        // sign that the battle accepts input.
        Engine.Run(5f);
        Assert.True(BattleManager.Instance.BtnSelectSurrender.gameObject.activeInHierarchy);
        return BattleManager.Instance;
    }

    private static void Click(Component component)
    {
        Engine.Click(component.gameObject);
    }

    /// <summary>
    /// Plays as the player until the summary shows: choose gives the action button of each round,
    /// Go ends the dice throw, and the opponent is tapped on every frame its target is on, after
    /// onFrame has had its look.
    /// </summary>
    private BattleSummaryScreen Play(Func<BattleManager, Component> choose, Action<BattleManager> onFrame = null)
    {
        // 60 × 300 frames of 1/60 s each is 300 simulated seconds; a battle still running after
        // that makes the helper throw.
        for (int frame = 0; frame < 60 * 300; frame++)
        {
            var summary = Object.FindObjectOfType<BattleSummaryScreen>();
            BattleManager battle = BattleManager.Instance;
            // The summary is checked first, so a finished battle returns before anything else gets
            // clicked.
            if (summary != null)
            {
                return summary;
            }
            // Nothing is driven while the battle or its opponent does not exist, for example
            // between screens.
            if (battle != null && battle.OpponentBehaviour != null)
            {
                if (onFrame != null)
                {
                    // onFrame runs before the clicks, so it can shop, drink or use a special
                    // attack on the state the round shows before the action button is pressed.
                    onFrame(battle);
                }
                if (battle.BtnSelectAttack.gameObject.activeInHierarchy)
                {
                    Click(choose(battle));
                }
                if (battle.DiceThrowResultsControls.gameObject.activeInHierarchy)
                {
                    Click(battle.DiceThrowResultsControls.GoButton);
                }
                // Every frame with the target enabled gets a tap, so the player hits as often as
                // the game allows.
                if (battle.OpponentBehaviour.Defense.Target.IsEnabled)
                {
                    Engine.PointerDown(battle.OpponentBehaviour.Defense.Target.gameObject, _tap);
                }
            }
            Engine.Step(1f / 60f);
        }
        throw new Exception("The battle did not end.");
    }

    [Fact]
    public void AWonBattle_PaysItsReward_MultipliedByTheRobotto_AndOpensTheNextBattleWithTheGift()
    {
        Player player = Game.GetPlayer();
        // With these equipped, buying shop entries 0 to 2 is expected to give one potion, one
        // shield and one special attack.
        player.Equipment[0] = new EquipmentItem("default", ItemType.add_potion, ItemLevel.Lv1);
        player.Equipment[1] = new EquipmentItem("default", ItemType.add_shield, ItemLevel.Lv1);
        player.Equipment[2] = new EquipmentItem("default", ItemType.add_special_attack, ItemLevel.Lv1);
        var selection = Navigate<BattleSelectionScreen>(new BattleSelectionScreenContext(FirstEpisode));
        Func<int, BattleElement> element = i => selection.BattlesContainer.GetChild(i).GetComponent<BattleElement>();
        Assert.Equal(FirstEpisode.Battles.Length, selection.BattlesContainer.childCount);
        Assert.True(element(0).Available && element(0).IsNextBattle && element(0).StatusNew.gameObject.activeSelf);
        // Only the first battle starts out open; the second is neither available nor next.
        Assert.False(element(1).Available || element(1).IsNextBattle);

        // The first battle's comic would go on to the battle with the element's context.
        ScreensManager.Instance.NavigateTo(typeof(BattleScreen), element(0).Battle);
        Engine.Run(1f);
        BattleManager battle = BattleManager.Instance;
        bool shopped = false;
        float specialAttackDamage = 0f;
        // The shop is chosen until it has been used once, and attack from then on.
        BattleSummaryScreen summary = Play(b => shopped ? (Component)b.BtnSelectAttack : b.BtnSelectShop, b =>
        {
            if (b.Shop.gameObject.activeInHierarchy && !shopped)
            {
                // The diamonds come from the clock's bonus hits; these buy one of each good.
                b.PlayerTurnData.Diamonds = 10;
                // Each pass selects one entry and buys it; the check below shows each item costs
                // one diamond, so 10 − 3 leaves 7.
                for (int i = 0; i < 3; i++)
                {
                    b.ShopItems.SelectedIndex = i;
                    Click(b.Shop.BuyBatton);
                }
                Click(b.Shop.BackButton);
                Assert.Equal(new[] { 1, 1, 1, 7 }, new[] { b.PlayerTurnData.NumberOfPotions, b.PlayerTurnData.NumberOfShields, b.PlayerTurnData.NumberOfSpecialAttacks, b.PlayerTurnData.Diamonds });
                // Set only after Back is clicked, so the next action choice switches to attack.
                shopped = true;
            }
            if (b.BtnUsePotion.gameObject.activeInHierarchy && b.PlayerTurnData.NumberOfPotions > 0)
            {
                // Potion and shield are used together on the first frame their buttons show while
                // a potion is in stock; the potion's heal sits pending in LifeToHeal rather than
                // being added at once.
                Click(b.BtnUsePotion.Button);
                Assert.True(b.PlayerTurnData.LifeToHeal > 0f);
                Click(b.BtnUseShield.Button);
                Assert.True(b.PlayerTurnData.ShieldIsActive && b.PlayerBehaviour.Shield.gameObject.activeSelf);
            }
            if (b.OpponentBehaviour.Defense.Target.IsEnabled && b.PlayerTurnData.CumulateDamage > 0f && b.PlayerTurnData.NumberOfSpecialAttacks > 0)
            {
                float life = b.OpponentTurnData.Life;
                // The special attack deals CumulateDamage times the SpecialAttackDamage factor: 12
                // cumulated × 1.5 takes 18 off the opponent's life, and it empties the cumulated
                // damage.
                specialAttackDamage = b.PlayerTurnData.CumulateDamage * b.PlayerTurnData.Statistics.SpecialAttackDamage;
                Click(b.BtnUseSpecialAttack.Button);
                Assert.Equal(life - specialAttackDamage, b.OpponentTurnData.Life, 3);
                Assert.Equal(0f, b.PlayerTurnData.CumulateDamage);
            }
        });
        // Potions plus shields at zero shows that the one potion and the one shield bought were
        // both used.
        Assert.True(shopped && specialAttackDamage > 0f && battle.PlayerTurnData.NumberOfPotions + battle.PlayerTurnData.NumberOfShields == 0);
        Assert.True(battle.OpponentTurnData.Life <= 0f && battle.PlayerTurnData.Life > 0f);
        // GetCash(true) is the reward for a win, shown on the summary as plain integer text.
        int cash = battle.Summary.GetCash(true);
        Assert.Equal(cash.ToString(), summary.CashLabel.text);

        Click(summary.GetMoreButton);
        Engine.Run(1f);
        var robotto = Object.FindObjectOfType<BattleRobottoScreen>();
        // The robotto screen shows the reward doubled, so a reward of 50 reads 100.
        Assert.Equal((cash * 2).ToString(), robotto.CashLabel.text);
        Click(robotto.OkButton);
        Engine.Run(1f);
        summary = Object.FindObjectOfType<BattleSummaryScreen>();
        Assert.Equal((cash * 2).ToString(), summary.CashLabel.text);
        // Once the robotto has been seen, the get-more button stays hidden, so the reward is
        // doubled only once.
        Assert.False(summary.GetMoreButton.gameObject.activeSelf);
        int playerCash = player.Cash;
        long experience = player.Experience;
        Click(summary.OkButton);
        Engine.Run(1f);
        // Cash reaches the player only when OK is clicked: the old balance plus twice the reward.
        Assert.Equal(playerCash + cash * 2, player.Cash);
        Assert.Equal(experience + battle.Summary.GetExperience(true), player.Experience);

        // Back on the episode: the next battle is open, and the first win brings its gift.
        selection = Object.FindObjectOfType<BattleSelectionScreen>();
        // The element lambda reads the captured selection variable, so after reassigning it the
        // lambda looks at the newly opened screen.
        Assert.True(element(0).StatusDone.gameObject.activeSelf && !element(0).IsNextBattle);
        Assert.True(element(1).Available && element(1).IsNextBattle);
        // The gift is expected as the most recently loaded scene.
        Assert.True(SceneManager.GetSceneAt(SceneManager.sceneCount - 1).name == GiftAfterFirstBattle.GIFT_NAME);
        Click(Object.FindObjectOfType<DialogBox>().NoButton);
        Engine.Run(1f);
        // The flag is set even though the dialog was answered No.
        Assert.True(Game.Variables.GetBool(GiftAfterFirstBattle.GIFT_NAME, false));
        // Engine.Exceptions collects exceptions thrown during the run; every test ends by
        // requiring it to be empty.
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ALostBattle_TheDefenceClockRaisesDefenseChanceByTheShareOfSectionsHit()
    {
        // Raising the opponent's damage to 40 makes the player lose while choosing defence every
        // round.
        Game.GetOpponentData(FirstEpisode.Battles[0].OpponentId).Statistics.Damage = 40f;
        ScreensManager.Instance.NavigateTo(typeof(BattleScreen), new BattleContext(FirstEpisode.Battles[0], DificultyLevel.Easy));
        BattleManager battle = null;
        float before = 0f;
        int tests = 0;
        bool testing = false;
        BattleSummaryScreen summary = Play(b => b.BtnSelectDefens, b =>
        {
            battle = b;
            var sections = b.JudgmentClock.GetComponent<ClockSections>().Sections;
            if (b.BtnSelectDefens.gameObject.activeInHierarchy)
            {
                // The chance is recorded while the defence button shows, before the clock can
                // raise it.
                before = b.PlayerTurnData.Statistics.DefenseChance;
            }
            else if (sections.Count > 0)
            {
                // One tap inside the first section, as the hand passes it.
                float hand = b.JudgmentClock.transform.Find("_hand").GetComponent<ClockHand>().Position;
                HitSectionData first = sections[0].Data;
                // Taps only while the hand is between the first section's left edge and 3 short of
                // its right edge, and only until that section counts as hit; a section at 50 with
                // width 20 takes taps from 40 to 57.
                if (!sections[0].Hit && hand >= first.Position - first.Width / 2f && hand <= first.Position + first.Width / 2f - 3f)
                {
                    Engine.PointerDown(b.JudgmentClock.gameObject, _tap);
                }
                // Marks that a clock round is under way, so its result is checked once the clock
                // hides.
                testing = true;
            }
            else if (testing && !b.JudgmentClock.gameObject.activeInHierarchy)
            {
                // With one section hit, the chance moves that share of the way to 1: starting at
                // 0.2 with 4 sections gives 0.2 + 0.8 / 4 = 0.4.
                Assert.Equal(before + (1f - before) / b.DefenseTestSections.Length, b.PlayerTurnData.Statistics.DefenseChance, 4);
                testing = false;
                tests++;
            }
        });
        Assert.True(tests > 0 && battle.PlayerTurnData.Life <= 0f && battle.OpponentTurnData.Life > 0f);
        Assert.Equal(battle.Summary.GetCash(false).ToString(), summary.CashLabel.text);
        Click(summary.OkButton);
        Engine.Run(1f);
        // The loss is written to the battle as Fail once the summary is closed.
        Assert.Equal(BattleStatus.Fail, FirstEpisode.Battles[0].Status);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASurrenderIsALossStraightToTheSummary_AWinGoesThroughTheAfterBattleComic()
    {
        // A comic id set after the battle routes a win through the comic screen.
        FirstEpisode.Battles[0].AfterCutsceneId = "comic_2";
        BattleManager battle = StartBattle();
        Click(battle.BtnSelectSurrender);
        // Surrender asks for confirmation; Yes goes straight to the summary, and the player's life
        // is still at its full value.
        Click(Object.FindObjectOfType<DialogBox>().YesButton);
        Engine.Run(1f);
        var summary = Object.FindObjectOfType<BattleSummaryScreen>();
        Assert.Equal(battle.Summary.GetCash(false).ToString(), summary.CashLabel.text);
        Assert.Equal(battle.PlayerTurnData.Statistics.Life, battle.PlayerTurnData.Life);
        Click(summary.OkButton);
        Engine.Run(1f);
        Assert.Equal(BattleStatus.Fail, FirstEpisode.Battles[0].Status);

        // The same battle is started again after the loss, and EndBattle(true) forces a win.
        battle = StartBattle();
        battle.EndBattle(true);
        Engine.Run(1f);
        var comic = (CutsceneContext)Object.FindObjectOfType<ComicStandIn>().Context;
        Assert.Equal(BattleStatus.Done, comic.ContinueWithBattleSummaryContext.Status);
        Assert.Same(FirstEpisode.Battles[0], comic.ContinueWithBattleSummaryContext.Battle);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void APotionHealsOverItsDelayUpToFullLife_AShieldBlocksForItsDuration()
    {
        BattleManager battle = StartBattle();
        CharacterTurnData opponent = battle.OpponentTurnData;
        CharacterStatistics statistics = opponent.Statistics;
        opponent.NumberOfPotions = opponent.NumberOfShields = 1;
        opponent.Life = 4f;
        // Called directly with the opponent holding one potion and one shield; the checks below
        // expect it to use both at once.
        battle.OpponentBehaviour.Ai.DuringTheDefense(opponent, battle.PlayerTurnData, 5f);
        // The moment of drinking starts both the shield's duration and the potion's heal.
        float drunk = Time.time;
        Assert.True(opponent.NumberOfPotions + opponent.NumberOfShields == 0 && opponent.ShieldIsActive);
        Assert.True(battle.OpponentBehaviour.Shield.gameObject.activeSelf);

        AutoAttackManager.Instance.EnableTarget(battle.OpponentBehaviour.Defense.Target);
        Engine.PointerDown(battle.OpponentBehaviour.Defense.Target.gameObject, _tap);
        // A hit while the shield is up leaves life at 4.
        Assert.Equal(4f, opponent.Life);
        // Runs to 0.1 s before the shield's end, then half a second past it.
        Engine.Run(statistics.ShieldDuration - (Time.time - drunk) - 0.1f);
        Assert.True(opponent.ShieldIsActive);
        Engine.Run(0.5f);
        Assert.False(opponent.ShieldIsActive || battle.OpponentBehaviour.Shield.gameObject.activeSelf);
        float heal = statistics.PotionHealingAmount * statistics.Life;
        // The heal is PotionHealingAmount × maximum Life, added evenly over PotionDelay: 0.25 ×
        // 100 = 25 over 5 s gives 4 + 25 × 3 / 5 = 19 after 3 s.
        Assert.Equal(4f + heal * (Time.time - drunk) / statistics.PotionDelay, opponent.Life, 3);
        Engine.Run(statistics.PotionDelay);
        Assert.Equal(4f + heal, opponent.Life, 3);

        // The player's potion, drunk near full life, stops at it; the count's changes are sent.
        CharacterTurnData player = battle.PlayerTurnData;
        // One below maximum, so a full potion would overshoot.
        player.Life = player.Statistics.Life - 1f;
        int sent = 0;
        uint listner = SimpleMessageSystem.SMS.AddListner(m => sent++, SimpleMessageSystem.MessageType.PotionsNumberChanged);
        player.NumberOfPotions = 1;
        battle.ActivatePotionOnPlayer();
        SimpleMessageSystem.SMS.RemoveListner(listner);
        // Two messages are expected: one for setting the count to 1 and one for the potion using
        // it up.
        Assert.Equal(2, sent);
        Engine.Run(player.Statistics.PotionDelay);
        // The heal stops at maximum life instead of going past it.
        Assert.Equal(player.Statistics.Life, player.Life);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheStartButtonShowsTheDificultyLevels()
    {
        // Both variables are set before the menu opens; with them, Start is expected to show the
        // difficulty selector.
        Game.Variables.SetBool("show_intro", false);
        Game.Variables.SetBool("autoattack_selected", true);
        var menu = Navigate<MainMenuScreen>(null);
        Click(menu.StartButton);
        Engine.Run(1f);
        Assert.Equal(AnimableVisualElement.TransitionState.Visible, menu.DificultyLevelSelector.State);
        Assert.True(menu.DificultyLevelSelector.SelectDificultyLevel1Button.interactable);
        Assert.Empty(Engine.Exceptions);
    }
}
