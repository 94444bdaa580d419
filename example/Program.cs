/*
 * Drives the game from typed commands. Main seeds the random generator when a seed is given,
 * starts the splash scene, then reads lines until input ends, the user types quit, or the game
 * itself asks to quit. Each line goes through Run, which takes a View snapshot, lets Do turn the
 * words into engine input, and then reports the difference between the two snapshots along with
 * any exceptions the engine recorded during the command. Do resolves the named object with
 * View.Find before acting. Every pointer or key action is followed by one frame step, so its
 * handlers have run before the screen is read again.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Example
{
    /// <summary>
    /// The host: does the engine's part. It registers the scenes, loads the splash scene, runs the
    /// frames with a fixed step and reads typed commands, one a line; after each it prints what
    /// changed on screen.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The step length passed to Engine.Run and Engine.Step by every command: one frame at 30
        /// frames a second.
        /// </summary>
        public const float FRAME = 1f / 30f;
        /// <summary>
        /// A swipe by an offset lasts this many frames, so it has a speed.
        /// </summary>
        private const int SWIPE_FRAMES = 6;
        /// <summary>
        /// Returned for an unknown command, a wrong word count, or a number that does not parse, so
        /// the user sees the accepted forms.
        /// </summary>
        private const string HELP = "commands: wait <seconds> | tap <name> | hold <name> <seconds> | drag <name> <target name> | drag <name> <dx> <dy> | set <name> <value> | escape | print | quit";

        public static int Main()
        {
            // An optional seed from the environment makes Random give the same rolls on every run;
            // int.Parse throws on a value that is not an integer, which ends the program before
            // any scene loads.
            string seed = Environment.GetEnvironmentVariable("DICEBREAKER_SEED");
            if (!string.IsNullOrEmpty(seed))
            {
                Random.InitState(int.Parse(seed));
            }
            Start();
            Console.WriteLine("data folder: " + Application.persistentDataPath);
            string line;
            // QuitRequested is checked before each read, so a quit caused by the last command ends
            // the loop without waiting for another line; end of input also ends it.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                // When input comes from a file or pipe, the command is echoed so the transcript
                // pairs each command with its output.
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }
                if (line.Trim() == "quit")
                {
                    break;
                }
                Console.Write(Run(line));
            }
            if (Engine.QuitRequested)
            {
                Console.WriteLine("the game quit");
            }
            return 0;
        }

        /// <summary>
        /// What the engine does at launch: the scenes known and the first one loaded.
        /// </summary>
        public static void Start()
        {
            Scenes.Register();
            SceneManager.LoadScene("SplashScreen");
        }

        /// <summary>
        /// Runs one command and tells what it changed (print: the whole screen).
        /// </summary>
        public static string Run(string line)
        {
            // Splitting on null separators splits on any whitespace, so runs of spaces or tabs
            // count as one gap, and a blank line gives no words and no output.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return "";
            }
            // The screen and the error count are taken before the command, so the report shows
            // only what this command changed and only the exceptions raised during it.
            View before = View.Take();
            int errors = Engine.Exceptions.Count;
            string problem = Do(words);
            // Every problem Do returns is found before any input reaches the engine, so no diff is
            // taken.
            if (problem != null)
            {
                return problem + "\n";
            }
            // print does nothing, so the snapshot taken before it is the current screen, printed
            // whole; every other command prints only the lines Changes finds.
            string changes = words[0] == "print" ? before.ToString() : View.Take().Changes(before);
            // Exceptions from index errors onward are the ones added during this command.
            for (int i = errors; i < Engine.Exceptions.Count; i++)
            {
                changes += "error: " + Engine.Exceptions[i].GetType().Name + ": " + Engine.Exceptions[i].Message + "\n";
            }
            return changes;
        }

        /// <summary>
        /// A pointer touches an object at its place on the screen; after a touch one frame runs.
        /// </summary>
        private static string Do(string[] words)
        {
            float seconds;
            // The second word is an object address for every command but wait, whose second word
            // is a number; a found but inactive object counts as absent because the player cannot
            // touch it.
            GameObject target = words.Length > 1 ? View.Find(words[1]) : null;
            if (words.Length > 1 && words[0] != "wait" && (target == null || !target.activeInHierarchy))
            {
                return "no object " + words[1] + " on screen";
            }
            // The command and its word count together pick the form: "drag 3" drops onto an
            // object, "drag 4" swipes by an offset, and any count not listed falls to HELP.
            switch (words[0] + " " + words.Length)
            {
                // wait and print give no input, so they return without the extra frame step; a
                // bare wait runs one second.
                case "wait 1":
                    Engine.Run(1f, FRAME);
                    return null;
                case "wait 2":
                    // The invariant culture makes a decimal point parse the same whatever the
                    // system locale.
                    if (!float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        return HELP;
                    }
                    Engine.Run(seconds, FRAME);
                    return null;
                case "tap 2":
                    Engine.Click(target, Place(target));
                    break;
                case "hold 3":
                    if (!float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        return HELP;
                    }
                    // hold presses, runs frames for the given time with the pointer down, then
                    // releases on the same object at the same place.
                    Engine.PointerDown(target, Place(target));
                    Engine.Run(seconds, FRAME);
                    Engine.PointerUp(target, Place(target));
                    break;
                case "drag 3":
                    // The drop target only has to exist; unlike the dragged object, it is not
                    // checked for being active.
                    GameObject drop = View.Find(words[2]);
                    if (drop == null)
                    {
                        return "no object " + words[2] + " on screen";
                    }
                    Engine.Drag(target, Place(target), Place(drop), drop);
                    break;
                case "drag 4":
                    float dx, dy;
                    if (!float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out dx) || !float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
                    {
                        return HELP;
                    }
                    // The swipe moves from the object's place by (dx, dy) screen units over
                    // SWIPE_FRAMES frames, lasting 6 × FRAME = 0.2 s, with no drop target.
                    Engine.Drag(target, Place(target), Place(target) + new Vector2(dx, dy), null, 0, SWIPE_FRAMES, SWIPE_FRAMES * FRAME);
                    break;
                case "set 3":
                    if (!Set(target, words[2]))
                    {
                        return "set takes a slider and a number, a dropdown and an option's number, or a toggle and on/off";
                    }
                    break;
                case "escape 1":
                    Engine.PressKey(KeyCode.Escape);
                    break;
                case "print 1":
                    return null;
                default:
                    return HELP;
            }
            // One frame after any touch, key or set applies the input's effects before Run takes
            // the new view.
            Engine.Step(FRAME);
            return null;
        }

        /// <summary>
        /// A slider, dropdown or toggle moved by the player to the value.
        /// </summary>
        private static bool Set(GameObject target, string value)
        {
            float number;
            // One parse serves both the slider and the dropdown; the component checks go in order,
            // so an object carrying several of these controls is treated as the first kind that
            // matches.
            bool isNumber = float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            if (target.GetComponent<Slider>() && isNumber)
            {
                target.GetComponent<Slider>().value = number;
            }
            else if (target.GetComponent<Dropdown>() && isNumber)
            {
                // The dropdown takes an option index; the cast truncates toward zero, so 2.9
                // selects option 2.
                target.GetComponent<Dropdown>().value = (int)number;
            }
            else if (target.GetComponent<Toggle>() && (value == "on" || value == "off"))
            {
                // A toggle accepts only on or off; any other word falls through to the failure
                // branch.
                target.GetComponent<Toggle>().isOn = value == "on";
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Treats the world origin as the screen centre at one pixel per unit: on an 800×600
        /// screen, an object at (10, -20) is touched at (410, 280).
        /// </summary>
        private static Vector2 Place(GameObject target)
        {
            Vector3 position = target.transform.position;
            return new Vector2(Screen.width / 2f + position.x, Screen.height / 2f + position.y);
        }
    }
}
