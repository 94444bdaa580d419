/*
 * Plays comic and tutorial scripts through the real screens and tests the command parser on its
 * own. The constructor starts the game as after the splash screen, and Dispose resets the engine
 * and deletes the data folder. The screen tests open screens through ScreensManager, step frames
 * with RunUntil until a screen appears, and click through balloons with TapUntilBackOnTutorials
 * until the tutorials picker is back. The parser tests feed scripts to CommandsParser and run the
 * commands against RecordingPlayer, which logs each IComicPlayer call as a string so the order and
 * arguments can be compared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RallaLia;
using RallaLia.DiceBreaker;
using RallaLia.DiceBreaker.Comics;
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Screens;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class ComicsTests : IDisposable
    {
        /// <summary>
        /// Fresh data folder for this test, deleted with everything in it by Dispose.
        /// </summary>
        readonly string _data = TestGame.NewDataFolder();

        /// <summary>
        /// The game as the splash screen leaves it, with the example's scenes and prefabs.
        /// </summary>
        public ComicsTests()
        {
            TestGame.StartInCore();
        }

        public void Dispose()
        {
            Engine.Reset();
            Directory.Delete(_data, true);
        }

        /// <summary>
        /// Returns the Comic component of the loaded prefab; tests change its ScriptEN before
        /// opening the screen that plays it.
        /// </summary>
        static Comic LoadComic(string path)
        {
            return Resources.Load<GameObject>(path).GetComponent<Comic>();
        }

        /// <summary>
        /// Steps at most 1200 frames, twenty seconds at 60 per second, and fails if the condition
        /// still does not hold.
        /// </summary>
        static void RunUntil(Func<bool> condition)
        {
            for (int i = 0; i < 1200 && !condition(); i++)
            {
                Engine.Step(1f / 60);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// Taps the screen now and then (each tap finishes a balloon or goes on) until it is left.
        /// </summary>
        static void TapUntilBackOnTutorials(GameScreen screen)
        {
            // At most forty one-second rounds; if (screen) uses Unity's check, which turns false
            // once the screen object is destroyed, so clicks stop after it is left.
            for (int i = 0; i < 40 && !Object.FindObjectOfType<TutorialsScreen>(); i++)
            {
                if (screen)
                {
                    Engine.Click(screen.gameObject);
                }
                Engine.Run(1f);
            }
            Assert.NotNull(Object.FindObjectOfType<TutorialsScreen>());
        }

        [Fact]
        public void ComicScriptPlaysThroughItsCommandsToTheEnd()
        {
            Comic comic = LoadComic("Comics/comic_1");
            // A HideFrame with no balloon open goes straight on.
            comic.ScriptEN = new TextAsset(comic.ScriptEN.text.Replace("FadeToSecondaryMusic\n", "FadeToSecondaryMusic\nHideFrame\n"));
            // The tutorials picker is opened first, so leaving the comic has a screen to return
            // to.
            ScreensManager.Instance.NavigateTo(typeof(TutorialsScreen));
            RunUntil(() => Object.FindObjectOfType<TutorialsScreen>());
            ScreensManager.Instance.NavigateTo(typeof(ComicScreen), new CutsceneContext() { CutsceneId = "comic_1" });
            RunUntil(() => Object.FindObjectOfType<ComicScreen>());
            ComicScreen screen = Object.FindObjectOfType<ComicScreen>();

            // The first line is typed out over time; a tap completes it, the next tap goes on.
            const string FIRST_LINE = "Hey, you! This street belongs to the Gang.";
            Text message = screen.Balloons[0].MessageText;
            RunUntil(() => message.text.Length > 0);
            Engine.Run(0.2f);
            // After 0.2 seconds the line is only partly typed: the shown text is a shorter start
            // of the full line.
            Assert.True(message.text.Length < FIRST_LINE.Length && FIRST_LINE.StartsWith(message.text), message.text);
            Assert.Equal("Thug", screen.Balloons[0].NameText.text);
            int sayIndex = screen.CurrentCommandIndex;

            Engine.Click(screen.gameObject);
            Assert.Equal(FIRST_LINE, message.text);
            // The first click completes the line without moving on; only the second click advances
            // the command index.
            Assert.Equal(sayIndex, screen.CurrentCommandIndex);
            Engine.Click(screen.gameObject);
            Assert.Equal(sayIndex + 1, screen.CurrentCommandIndex);

            // Untouched, a line is typed out in full and the screen waits for the tap.
            Engine.Run(2f);
            Assert.Equal("Then let the dice decide.", screen.Balloons[1].MessageText.text);
            Engine.Click(screen.gameObject);
            Assert.Equal(sayIndex + 2, screen.CurrentCommandIndex);

            TapUntilBackOnTutorials(screen);
            // Playback ends on the last command, an EndCommand, with the comic's last frame and
            // last line still shown.
            Assert.Equal(screen.Commands.Length - 1, screen.CurrentCommandIndex);
            Assert.IsType<EndCommand>(screen.Commands[screen.CurrentCommandIndex]);
            Assert.Equal(comic.Frames.Length - 1, screen.CurrentFrameIndex);
            Assert.Equal("Roll, if you dare!", message.text);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TutorialPlaysFromThePickerAndComesBackToIt()
        {
            Comic tutorial = LoadComic("Tutorials/tutorial_1");
            // A HideFrame is put first, where no balloon is open yet, to check that the tutorial
            // goes straight on.
            tutorial.ScriptEN = new TextAsset("HideFrame\n" + tutorial.ScriptEN.text);
            ScreensManager.Instance.NavigateTo(typeof(TutorialsScreen));
            RunUntil(() => Object.FindObjectOfType<TutorialsScreen>());
            // Clicking the picker's first tutorial must open the tutorial screen.
            Engine.Click(Object.FindObjectOfType<TutorialsScreen>().Tutorial1.gameObject);
            RunUntil(() => Object.FindObjectOfType<TutorialScreen>());
            TutorialScreen screen = Object.FindObjectOfType<TutorialScreen>();

            TapUntilBackOnTutorials(screen);
            Assert.Equal(screen.Commands.Length - 1, screen.CurrentCommandIndex);
            // The slot must be showing the prefab's last frame when the tutorial ends.
            Assert.Same(tutorial.Frames[tutorial.Frames.Length - 1], screen.Slot.Image.sprite);
            Assert.Equal("Hit them all and your blow lands!", screen.Balloons[0].MessageText.text);
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>
        /// Both languages show the same frames of one prefab, so their scripts run the same
        /// commands; a tutorial player moves on only after frames, balloons, shakes and waits, and
        /// no script hides a balloon that is not open.
        /// </summary>
        [Theory]
        [InlineData("Comics/comic_0")]
        [InlineData("Comics/comic_1")]
        [InlineData("Comics/comic_2")]
        [InlineData("Tutorials/tutorial_1")]
        [InlineData("Tutorials/tutorial_2")]
        [InlineData("Tutorials/tutorial_3")]
        public void ScriptsRunTheSameCommandsInBothLanguagesAndNeverStall(string path)
        {
            ICommand[] en = CommandsParser.Parse(Resources.Load<TextAsset>(path + "_en").text);
            ICommand[] pl = CommandsParser.Parse(Resources.Load<TextAsset>(path + "_pl").text);
            // The command types must match one for one and in order between the English and Polish
            // scripts.
            Assert.Equal(en.Select(c => c.GetType()), pl.Select(c => c.GetType()));
            Assert.Contains(en, c => c is ShowNextFrameCommand);

            // balloonOpen tracks whether a Say is showing: a Say opens it, ShowNextFrame or
            // HideFrame closes it, and other commands leave it; for Say, Shake, HideFrame it reads
            // open, open, closed.
            bool balloonOpen = false;
            foreach (ICommand command in en)
            {
                Assert.False(command is HideFrameCommand && !balloonOpen, path + ": HideFrame with no balloon open");
                // Tutorial scripts may not fade music or show credits.
                Assert.False(path.StartsWith("Tutorials/") && (command is FadeToPrimaryMusicCommand
                    || command is FadeToSecondaryMusicCommand || command is ShowCreditsCommand), path + ": " + command);
                balloonOpen = command is SayCommand || (balloonOpen && !(command is ShowNextFrameCommand || command is HideFrameCommand));
            }
        }

        /// <summary>
        /// Logs every IComicPlayer call as text, with Say's balloon type, name and message in
        /// brackets, so a whole run can be compared as one list.
        /// </summary>
        class RecordingPlayer : IComicPlayer
        {
            public List<string> Calls = new List<string>();
            public void ShowNextFrame() { Calls.Add("ShowNextFrame"); }
            public void Say(string name, string message, int balloonType) { Calls.Add("Say " + balloonType + " [" + name + "] [" + message + "]"); }
            public void HideFrame() { Calls.Add("HideFrame"); }
            public void ShakeAndProcessNextCommand(float value) { Calls.Add("Shake " + value); }
            public void StartShakeAndProcessNextCommand(float value) { Calls.Add("StartShake " + value); }
            public void StopShakeAndProcessNextCommand() { Calls.Add("StopShake"); }
            public void FadeToPrimaryMusic() { Calls.Add("FadeToPrimaryMusic"); }
            public void FadeToSecondaryMusic() { Calls.Add("FadeToSecondaryMusic"); }
            public void ShowCredits() { Calls.Add("ShowCredits"); }
            public void Wait() { Calls.Add("Wait"); }
            public void End() { Calls.Add("End"); }
        }

        [Fact]
        public void ParserMakesOneCommandPerLineThatCallsItsPlayerMember()
        {
            // CRLF and LF line ends, a blank line and leading spaces are all accepted; the Say is
            // split at its first colon into the trimmed name Mad Scientist and the message Time:
            // now!, whose own colon stays.
            string script = "FadeToSecondaryMusic\r\nShowNextFrame\n\n  Say 1 Mad Scientist :  Time: now!\nHideFrame\nShake 0.5\n"
                + "StartShake 0.25\nStopShake\nFadeToPrimaryMusic\nWait\nShowCredits\nEnd\n";
            RecordingPlayer player = new RecordingPlayer();
            ICommand[] commands = CommandsParser.Parse(script);
            foreach (ICommand command in commands)
            {
                command.Execute(player);
            }

            Assert.IsType<FadeToSecondaryMusicCommand>(commands[0]);
            // Eleven calls for eleven non-blank lines: the blank line makes no command.
            Assert.Equal(new[] { "FadeToSecondaryMusic", "ShowNextFrame", "Say 1 [Mad Scientist] [Time: now!]", "HideFrame",
                "Shake 0.5", "StartShake 0.25", "StopShake", "FadeToPrimaryMusic", "Wait", "ShowCredits", "End" }, player.Calls);
        }

        [Theory]
        [InlineData("ShowNextFrame\nJump 2", "Line 2")]
        [InlineData("Say 0 no speaker here", "Line 1")]
        [InlineData("Wait\n\nShake lots", "Line 3")]
        public void ParserRejectsAWrongLineAndNamesIt(string script, string line)
        {
            FormatException error = Assert.Throws<FormatException>(() => CommandsParser.Parse(script));
            Assert.StartsWith(line + " ", error.Message);
        }
    }
}
