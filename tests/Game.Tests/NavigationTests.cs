/*
 * Drives screen navigation, transitions, dialogs, the quality setting and music in the core scene.
 * The constructor starts the test game, loads the core scene additively, and registers a scene
 * that builds a HistoryTestScreen. That screen joins the navigation history, records every context
 * it is given, and hands back a context of its own when left. Tests navigate through
 * ScreensManager, step Engine frames, and read which GameScreen is current and which
 * TransitionPhase ScreenTransitionManager reports. Where the order of phases matters, they sample
 * the phase frame by frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using RallaLia.DiceBreaker;
using RallaLia.DiceBreaker.Screens;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>A screen kept in the history that gives a context of its own on leaving.</summary>
    public class HistoryTestScreen : GameScreen
    {
        /// <summary>
        /// Static, so it outlives the screen instances that navigation creates; the constructor
        /// clears it for each test.
        /// </summary>
        public static readonly List<object> Received = new List<object>();

        public override bool AddMeToNavigationHistory { get { return true; } }

        public override void OnNavigateTo(object context)
        {
            Received.Add(context);
            base.OnNavigateTo(context);
        }

        public override object OnNavigateFrom()
        {
            // The same value is returned whatever context arrived, so going back can show that the
            // manager passes on the context given when the screen was left.
            return "episodes of Hard";
        }
    }

    public class NavigationTests : IDisposable
    {
        /// <summary>
        /// One frame at 60 frames per second; RecordPhases steps by it.
        /// </summary>
        const float Frame = 1f / 60f;
        readonly string _data = TestGame.NewDataFolder();

        /// <summary>
        /// The core scene and the screens of the example, and a test screen kept in the history.
        /// </summary>
        public NavigationTests()
        {
            TestGame.Start();
            HistoryTestScreen.Received.Clear();
            // Fixed at 1 so the quality test can see the value change to 0.75.
            QualityManager.SCALE = 1f;
            LoadCore();
            // The builder makes a GameObject named after the type and carrying the screen
            // component, so the screen can be loaded by its type's name like the example's scenes.
            SceneManager.RegisterScene(typeof(HistoryTestScreen).Name, () => new GameObject(typeof(HistoryTestScreen).Name, typeof(HistoryTestScreen)));
        }

        public void Dispose()
        {
            Engine.Reset();
            Directory.Delete(_data, true);
        }

        static void LoadCore()
        {
            // Scenes must be registered before any of them can be loaded by name.
            Example.Scenes.Register();
            SceneManager.LoadScene("core", LoadSceneMode.Additive);
        }

        static GameScreen Current
        {
            // The first active GameScreen found, or null if there is none.
            get { return Object.FindObjectOfType<GameScreen>(); }
        }

        static List<TransitionPhase> RecordPhases(float seconds)
        {
            var phases = new List<TransitionPhase>();
            // Runs about seconds / Frame steps; for example, 2 seconds gives 120 steps.
            for (int i = 0; i < seconds / Frame; i++)
            {
                Engine.Step(Frame);
                TransitionPhase phase = ScreenTransitionManager.Instance.Phase;
                // Only changes are kept, so the list reads as the order of phases seen, however
                // long each lasted; a phase that begins and ends within one frame is never
                // recorded.
                if (phases.Count == 0 || phases[phases.Count - 1] != phase)
                {
                    phases.Add(phase);
                }
            }
            return phases;
        }

        [Fact]
        public void NavigatingForwardAndBackKeepsTheHistoryAndTheContexts()
        {
            ScreensManager screens = ScreensManager.Instance;
            // This context string reaches HistoryTestScreen's OnNavigateTo and is recorded in
            // Received.
            screens.NavigateTo(typeof(HistoryTestScreen), "episodes of Easy");
            Engine.Run(1f);
            screens.NavigateTo(typeof(SettingsQuality));
            Engine.Run(1f);
            Assert.IsType<SettingsQuality>(Current);

            // RefreshScreen goes back a frame later, VideoAdScreen from inside its OnNavigateTo:
            // both rebuild the settings screen, which was put in the history on leaving.
            screens.NavigateTo(typeof(RefreshScreen));
            Engine.Run(1f);
            Assert.IsType<SettingsQuality>(Current);
            screens.NavigateTo(typeof(VideoAdScreen));
            Engine.Run(1f);
            Assert.IsType<SettingsQuality>(Current);

            // Back from the settings lands on the history screen with the context that screen gave
            // on leaving, so Received holds the first arrival's context followed by its own
            // returned one.
            Engine.Click(Object.FindObjectOfType<NavigationBar>().GoBackButton.gameObject);
            Engine.Run(1f);
            Assert.IsType<HistoryTestScreen>(Current);
            Assert.Equal(new object[] { "episodes of Easy", "episodes of Hard" }, HistoryTestScreen.Received);

            // The history is empty now: going back stays on the screen.
            GameScreen last = Current;
            // The same instance stays current: no new screen is built when the history is empty.
            screens.NavigateBack();
            Engine.Run(1f);
            Assert.Same(last, Current);

            screens.NavigateTo(typeof(SettingsQuality));
            Engine.Run(1f);
            // After ClearHistory, going back leaves SettingsQuality current and the transition
            // settled in Uncovered.
            screens.ClearHistory();
            screens.NavigateBack();
            Engine.Run(1f);
            Assert.IsType<SettingsQuality>(Current);
            Assert.Equal(TransitionPhase.Uncovered, ScreenTransitionManager.Instance.Phase);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void LeavingTheQualitySettingsAppliesAndSavesTheChosenLevel()
        {
            ScreensManager.Instance.NavigateTo(typeof(SettingsQuality));
            Engine.Run(1f);
            Slider slider = Object.FindObjectOfType<SettingsQuality>().QualitySlider;
            // The slider runs from 0 to 2, and the test expects level 1 to set SCALE to 0.75 once
            // the screen has been left.
            Assert.Equal(2f, slider.maxValue);
            slider.value = 1f;
            ScreensManager.Instance.NavigateTo(typeof(HistoryTestScreen));
            Engine.Run(1f);
            Assert.Equal(0.75f, QualityManager.SCALE);

            QualityManager quality = QualityManager.Instance;
            // LoadSettings replaces the 2 set in memory with the stored 1, which shows the level
            // was saved on leaving.
            quality.Quality = 2;
            quality.LoadSettings();
            Assert.Equal(1, quality.Quality);
        }

        [Fact]
        public void CoverAndUncoverPassThroughTheirPhases()
        {
            ScreenTransitionManager transitions = ScreenTransitionManager.Instance;
            // The two overlays whose enabled flags show whether a cover is on screen.
            Image fadeBlack = GameObject.Find("ScreenTransitionManager/FadeBlack").GetComponent<Image>();
            Image curtain = Object.FindObjectOfType<CurtainTransition>().ImageElements[0];

            // The start, as SplashScreen does it: the black cover goes at once, comes back, and
            // the first screen is lifted with the curtain, which takes the black off.
            Assert.Equal(TransitionPhase.Covered, transitions.Phase);
            transitions.Uncover(TransitionType.FadeBlack, 0f, null);
            Assert.Equal(TransitionPhase.Uncovered, transitions.Phase);
            // The callback runs once the screen is covered and starts the navigation; the curtain
            // then uncovers it, and after 2 seconds both images are disabled.
            transitions.Cover(TransitionType.FadeBlack, 0.8f, () => ScreensManager.Instance.NavigateTo(typeof(HistoryTestScreen), null));
            Assert.Equal(new[] { TransitionPhase.Covering, TransitionPhase.Covered, TransitionPhase.Uncovering, TransitionPhase.Uncovered },
                RecordPhases(2f));
            Assert.False(fadeBlack.enabled);
            Assert.False(curtain.enabled);

            // The credits lift the cover in the frame it closes, show their first page, cover and
            // uncover for the second, cover again and go back.
            ScreensManager.Instance.NavigateTo(typeof(CreditsScreen), (Action)(() => ScreensManager.Instance.NavigateBack()));
            // The action passed as the credits' context is run at their end; here it goes back to
            // the history screen, which is current once the 13 seconds are over.
            Assert.Equal(new[] { TransitionPhase.Covering, TransitionPhase.Uncovering, TransitionPhase.Uncovered, TransitionPhase.Covering,
                TransitionPhase.Covered, TransitionPhase.Uncovering, TransitionPhase.Uncovered, TransitionPhase.Covering,
                TransitionPhase.Covered, TransitionPhase.Uncovering, TransitionPhase.Uncovered }, RecordPhases(13f));
            Assert.IsType<HistoryTestScreen>(Current);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void CallbacksJoinARunningPassAndAreDroppedWhenItTurnsBack()
        {
            ScreenTransitionManager transitions = ScreenTransitionManager.Instance;
            // Starting from Uncovered makes the Cover calls below run a full pass.
            transitions.Uncover(TransitionType.FadeBlack, 0f, null);
            int covered = 0;
            bool uncovered = false;
            // Two Cover requests during one pass share it, and both callbacks run when it closes;
            // a Cover while already Covered calls back at once, taking the count from 2 to 3
            // without any step.
            transitions.Cover(() => covered++);
            transitions.Cover(() => covered++);
            Engine.Run(1f);
            Assert.Equal(2, covered);
            transitions.Cover(() => covered++);
            Assert.Equal(3, covered);

            // A Cover one frame into an uncover turns the pass back: the uncover callback is
            // dropped, the cover callback runs, and the phase ends Covered.
            transitions.Uncover(() => uncovered = true);
            Engine.Step(Frame);
            transitions.Cover(() => covered++);
            Engine.Run(1f);
            Assert.False(uncovered);
            Assert.Equal(4, covered);
            Assert.Equal(TransitionPhase.Covered, transitions.Phase);
        }

        [Fact]
        public void DialogAnswersReachTheMainMenu()
        {
            // Two Escape presses a frame apart still leave exactly one exit dialog, a yes/no box
            // with Ok hidden; No closes it without a quit request.
            SceneManager.LoadScene("MainMenuScreen", LoadSceneMode.Additive);
            Engine.PressKey(KeyCode.Escape);
            Engine.Step(Frame);
            Engine.PressKey(KeyCode.Escape);
            Engine.Step(Frame);
            DialogBox exit = Assert.Single(Object.FindObjectsOfType<DialogBox>());
            Assert.False(exit.OkButton.gameObject.activeSelf);
            Engine.Click(exit.NoButton.gameObject);
            Engine.Step(Frame);
            Assert.Empty(Object.FindObjectsOfType<DialogBox>());
            Assert.False(Engine.QuitRequested);

            // A "no" to the review question opens the contact question from the answer.
            Engine.Click(Object.FindObjectOfType<MainMenuScreen>().RateAppButton.gameObject);
            DialogBox review = Object.FindObjectOfType<DialogBox>();
            Engine.Click(review.NoButton.gameObject);
            Engine.Step(Frame);
            // The contact question is a new box, and the review box is already gone, since only
            // one box is found.
            DialogBox contact = Assert.Single(Object.FindObjectsOfType<DialogBox>());
            Assert.NotSame(review, contact);
            Engine.Click(contact.NoButton.gameObject);

            // Yes on the exit dialog sets the engine's quit request within the click itself.
            Engine.PressKey(KeyCode.Escape);
            Engine.Step(Frame);
            Engine.Click(Object.FindObjectOfType<DialogBox>().YesButton.gameObject);
            Assert.True(Engine.QuitRequested);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AnOkDialogShowsItsIconAndAnswersTrue()
        {
            bool? answer = null;
            // The icon prefab ends up as the one child of IconContainer; OkOnly hides Yes, and Ok
            // answers true.
            MessageManager.Instance.ShowDialogBoxWithIcon("content", "title", DialogBox.Buttons.OkOnly,
                Engine.CreatePrefab("GiftIcon", null), (ok) => answer = ok);
            DialogBox box = Object.FindObjectOfType<DialogBox>();
            Assert.Equal(1, box.IconContainer.childCount);
            Assert.False(box.YesButton.gameObject.activeSelf);
            Engine.Click(box.OkButton.gameObject);
            Assert.True(answer);
        }

        [Fact]
        public void MusicCrossFadesAndVolumesAreKept()
        {
            SoundManager sound = SoundManager.Instance;
            // The music volume is applied to the source that starts playing.
            sound.MusicVolume = 0.5f;
            sound.PlayMusic(MusicClips.INTRO);
            Assert.Same(sound.IntroMusicClip, sound.PrimaryMusicSource.clip);
            Assert.True(sound.PrimaryMusicSource.isPlaying);
            Assert.Equal(0.5f, sound.PrimaryMusicSource.volume);

            // With true as the third argument, the primary source is silent and the secondary
            // plays at the music volume.
            sound.PlayMusic(new AudioClip(), new AudioClip(), true);
            Assert.Equal(0f, sound.PrimaryMusicSource.volume);
            Assert.Equal(0.5f, sound.SecondaryMusicSource.volume);
            // Halfway through the fade the primary source sits between 0.2 and 0.3, around half of
            // 0.5; after one more full duration the fade is done, with primary at 0.5 and
            // secondary at 0.
            sound.CrossFadeToPrimaryMusic();
            Engine.Run(sound.CrossFadeDuration / 2f);
            Assert.InRange(sound.PrimaryMusicSource.volume, 0.2f, 0.3f);
            Engine.Run(sound.CrossFadeDuration);
            Assert.Equal(0.5f, sound.PrimaryMusicSource.volume);
            Assert.Equal(0f, sound.SecondaryMusicSource.volume);

            // Starting again builds new managers, and both volumes come back as they were set.
            sound.SFXVolume = 0.25f;
            TestGame.Start();
            LoadCore();
            Assert.Equal(0.5f, SoundManager.Instance.MusicVolume);
            Assert.Equal(0.25f, SoundManager.Instance.SFXVolume);
        }
    }
}
