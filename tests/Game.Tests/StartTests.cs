/*
 * Runs the program from its start through text commands, the way the example does, and checks the
 * screens, labels and state it reports. Program.Run takes a command such as tap, drag, hold, set,
 * wait or print and returns a printed report. The tests read lines starting with "+" as what the
 * command changed, and "(no change)" as a command that did nothing. Launch gets past the intro
 * comic to the main menu. Restarts through Engine.Reset and Program.Start on the same data folder
 * show what is kept between runs, and Random is seeded so that box dice and throws repeat.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using RallaLia.DiceBreaker;
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Screens;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The jobs run from the start, as the example runs them: its scenes, its commands and what
    /// it prints. Where a job needs cash or dice that only battles give, the test hands them over.
    /// </summary>
    public class StartTests : IDisposable
    {
        /// <summary>
        /// Deleted in Dispose; restarts within one test keep it, which is how kept progress is
        /// checked.
        /// </summary>
        readonly string _data = TestGame.NewDataFolder();

        public StartTests()
        {
            // Clears engine state left by an earlier test before the seed is set.
            Engine.Reset();
            // Repeatable dice: a box's dice differ, and a throw has a die to mark.
            UnityEngine.Random.InitState(3);
        }

        public void Dispose()
        {
            // The settings test changes the language, so it is set back to index 0 for the next
            // test.
            LocalizationManager.SetLangCode(0);
            Engine.Reset();
            Directory.Delete(_data, true);
        }

        static string Run(string command)
        {
            return Program.Run(command);
        }

        /// <summary>
        /// Starts the program and leaves the intro comic by holding it, for the main menu.
        /// </summary>
        static Player Launch()
        {
            Program.Start();
            // Three seconds reach the comic; holding it for one second asks whether to skip, and
            // after Yes the main menu appears within two seconds.
            Assert.StartsWith("screen ComicScreen", Run("wait 3"));
            Assert.Contains("label ContentLabel: Skip the comic?", Run("hold ComicScreen 1"));
            Run("tap YesButton");
            Assert.StartsWith("screen MainMenuScreen", Run("wait 2"));
            return GameManager.Instance.GetPlayer();
        }

        static void Show<T>() where T : GameScreen
        {
            ScreensManager.Instance.NavigateTo(typeof(T));
            // Fails the test unless the report, within two seconds, begins with that screen's
            // name.
            Assert.StartsWith("screen " + typeof(T).Name, Run("wait 2"));
        }

        [Fact]
        public void FirstLaunchPlaysTheIntroAndAsksAboutAutoAttackOnceAndTheProgressStays()
        {
            Launch();
            // Started again after the intro alone: the main menu at once.
            Engine.Reset();
            // Reset ends the running program but leaves the data folder, so the second start skips
            // the intro.
            Program.Start();
            Assert.StartsWith("screen MainMenuScreen", Run("wait 3"));
            // The first Start asks about auto attack, and Yes stores true under autoattack.
            string question = Run("tap StartButton");
            Assert.Contains("label TitleLabel: Auto attack", question);
            Assert.Contains("+ button NoButton", question);
            Run("tap YesButton");
            Assert.True(GameManager.Instance.Variables.GetBool("autoattack", false));

            // Started again on the same data folder: no intro, no question.
            Engine.Reset();
            Program.Start();
            Assert.StartsWith("screen MainMenuScreen", Run("wait 3"));
            Assert.DoesNotContain("Auto attack", Run("tap StartButton"));
            Assert.True(GameManager.Instance.Variables.GetBool("autoattack", false));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ABoxBoughtIsOpenedAndItsDiceShownOneByOne()
        {
            Player player = Launch();
            // The price plus 50: after one purchase exactly 50 is left, and a second purchase
            // cannot be afforded and changes nothing.
            player.Cash = GameManager.Instance.GetBoxPrice(DiceBoxSize.Large) + 50;
            Show<ShopScreen>();
            Assert.Contains("label ItemNameLabel: Large box", Run("tap large_box"));
            Assert.Contains("+ label cashLabel: 50", Run("tap BuyBoxButton"));
            Assert.Equal("(no change)\n", Run("tap BuyBoxButton"));
            // The bought box waits in player.Boxes until it is opened.
            Assert.Equal(new[] { DiceBoxSize.Large }, player.Boxes);

            Show<BoxesScreen>();
            Run("tap OpenButton");
            Assert.Empty(player.Boxes);
            // The bag started empty, so its non-null entries are exactly the opened dice, as many
            // as a large box gives.
            EquipmentItem[] dice = player.Bag.Where(d => d != null).ToArray();
            Assert.Equal(GameManager.Instance.GetBoxDicesCount(DiceBoxSize.Large), dice.Length);
            Assert.StartsWith("screen DicesScreen", Run("wait 2"));
            // The first die is shown on arrival, so each Next shows the following one, from index
            // 1 to the last, in bag order.
            for (int i = 1; i < dice.Length; i++)
            {
                Assert.Contains("+ label DiceDescription: " + dice[i].GetItemDescriptionString(), Run("tap NextButton"));
            }

            // After the last one, the boxes screen has none left and sends the player to the profile.
            Run("tap NextButton");
            Assert.Contains("label TitleLabel: No boxes", Run("wait 2"));
            Run("tap OkButton");
            Assert.StartsWith("screen PlayerProfileScreen", Run("wait 2"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ADieEquippedByDraggingChangesTheStatistics()
        {
            Player player = Launch();
            EquipmentItem life = EquipmentItem.CreateDiceOfType(ItemType.stats_increase_life);
            player.Bag[0] = life;
            Show<PlayerProfileScreen>();
            // Before equipping, life reads 100, and tapping the die shows its level label.
            Assert.Contains("label LifeLable: 100", Run("print"));
            Assert.Contains("label LevelLabel: Level 1", Run("tap Bag/Slots0/DraggableItem"));

            // The drag's report lists the die now under Equiped/Slots1 and the life label as
            // GetPlayerLifeString now renders it.
            string equipped = Run("drag Bag/Slots0/DraggableItem Equiped/Slots1");
            Assert.Contains("+ die Equiped/Slots1/DraggableItem: stats_increase_life Lv1", equipped);
            Assert.Contains("+ label LifeLable: " + GameManager.Instance.GetPlayerLifeString(), equipped);
            Assert.Same(life, player.Equipment[1]);
            Assert.Null(player.Bag[0]);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TwoDiceOfALevelFuseAndAPairOfTwoLevelsIsRefused()
        {
            Player player = Launch();
            // Two Lv1 potions and one Lv2 shield, so the shield cannot pair with either potion.
            player.Bag[0] = EquipmentItem.CreateDiceOfType(ItemType.add_potion);
            player.Bag[1] = EquipmentItem.CreateDiceOfType(ItemType.add_potion);
            player.Bag[2] = new EquipmentItem("add_shield", ItemType.add_shield, ItemLevel.Lv2);
            Show<DiceFusionScreen>();

            Run("drag Bag/Slots0/DraggableItem FusionSlotFirst");
            Run("drag Bag/Slots2/DraggableItem FusionSlotSecond");
            // A Lv1 potion with the Lv2 shield: the fuse tap changes nothing.
            Assert.Equal("(no change)\n", Run("tap FuseButton"));
            // Dropped on the occupied second slot, the potion sends the shield back to the bag, so
            // after the fusion the bag holds two dice: the Lv2 potion in slot 0 and the shield.
            Run("drag Bag/Slots1/DraggableItem FusionSlotSecond");

            Run("tap FuseButton");
            Run("tap FuseButton");
            string fused = Run("wait 1");
            Assert.Contains("+ die Bag/Slots0/DraggableItem: add_potion Lv2", fused);
            Assert.Contains("+ mark FusionSlotFirst", fused);
            Assert.Equal(2, player.Bag.Count(d => d != null));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SettingsKeepLanguageVolumesAutoAttackAndCalibrationAndRestartTheGame()
        {
            Launch();
            Run("tap SettingsButton");
            // Auto attack starts off; choosing LanguageSelect 1 gives Polski with code pl after
            // three seconds.
            Assert.Contains("+ toggle AutoAttack: off", Run("wait 2"));
            Run("set MusicVolume 0.5");
            Run("tap AutoAttack");
            Assert.True(GameManager.Instance.Variables.GetBool("autoattack", false));
            Run("set LanguageSelect 1");
            Assert.Contains("+ dropdown LanguageSelect: Polski", Run("wait 3"));
            Assert.Equal("pl", LocalizationManager.GetLangCode());

            Run("tap TouchDelayCalibration");
            Run("wait 2");
            // The value is set in seconds and shown in milliseconds: 0.05 becomes 50.00 ms.
            Assert.Contains("+ label DelayValueLabel: 50.00 ms", Run("set DelayValue 0.05"));
            Run("tap GoBackButton");
            Run("wait 2");
            // Restart asks first with a warning in Polish, and Yes starts over at the intro comic
            // with auto attack cleared.
            Assert.Contains("label TitleLabel: UWAGA", Run("tap RestartGame"));
            Run("tap YesButton");
            Assert.StartsWith("screen ComicScreen", Run("wait 3"));
            Assert.False(GameManager.Instance.Variables.GetBool("autoattack", false));

            // The device's settings outlive the restart and the program.
            Engine.Reset();
            Program.Start();
            Run("wait 3");
            // Unlike auto attack, the music volume and touch calibration outlive both the restart
            // and a new program start.
            Assert.Equal(0.5f, SoundManager.Instance.MusicVolume);
            Assert.Equal(0.05f, GameManager.Instance.ClockHandCalibration);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ABattleIsReachedPastTheLocksPlayedWithAutoAttackAndWonWithTheGift()
        {
            Player player = Launch();
            Run("tap StartButton");
            Run("tap YesButton");
            // On a new game, difficulty level 2 is locked and the tap does nothing.
            Assert.Equal("(no change)\n", Run("tap SelectDificultyLevel2Button"));
            Run("tap SelectDificultyLevel1Button");
            Run("wait 2");
            Run("tap EpisodeElement[0]");
            // Only the first battle of the first episode is open, so tapping the locked second
            // battle does nothing.
            Assert.Contains("+ picture StatusLock[1]: lock", Run("wait 2"));
            Assert.Equal("(no change)\n", Run("tap BattleElement[1]"));
            Run("tap BattleElement[0]");
            Assert.StartsWith("screen ComicScreen", Run("wait 3"));
            Run("hold ComicScreen 1");
            Run("tap YesButton");
            Assert.Contains("+ button BtnSelectAttack", Run("wait 3"));

            // Attack selection shows the dice; die 4 gets the wanted value 6, Go throws, and with
            // auto attack on the battle plays out to the summary within 20 seconds.
            Run("tap BtnSelectAttack");
            Assert.Contains("+ die DiceWidgets5: ", Run("wait 5"));
            Run("tap DiceWidgets4");
            Assert.Contains("+ label DesiredValueText[4]: 6", Run("tap Value6"));
            Run("tap GoButton");
            Assert.Contains("+ hand _hand: ", Run("wait 2"));
            Assert.StartsWith("screen BattleSummaryScreen", Run("wait 20"));
            Run("tap OkButton");
            // After the first win a gift dialog appears, and the player has gained both cash and
            // experience.
            Assert.Contains("+ label TitleLabel: A gift!", Run("wait 3"));
            Assert.True(player.Cash > 0 && player.Experience > 0);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ATutorialIsSkippedByHolding()
        {
            Launch();
            Run("tap TutorialsButton");
            Run("wait 2");
            Run("tap Tutorial3");
            // Tutorial 3 opens on its first frame; holding it for one second asks whether to skip,
            // and Yes returns to the tutorials list.
            Assert.Contains("picture Image: tutorial_3 frame 0", Run("wait 2"));
            Assert.Contains("label ContentLabel: Skip the tutorial?", Run("hold TutorialScreen 1"));
            Run("tap YesButton");
            Assert.StartsWith("screen TutorialsScreen", Run("wait 2"));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
