using System;
using System.Collections.Generic;
using System.Globalization;

namespace RallaLia.DiceBreaker.Comics
{
    /// <summary>
    /// Reads a comic script: one command a line, its name first and then its arguments; blank lines
    /// are skipped. The commands are ShowNextFrame, Say (balloon index, then "Name: message"),
    /// HideFrame, Shake, StartShake (an intensity), StopShake, FadeToPrimaryMusic,
    /// FadeToSecondaryMusic, ShowCredits, Wait and End. For example:
    /// <code>
    /// ShowNextFrame
    /// Say 0 Thug: This street is ours.
    /// Shake 0.5
    /// </code>
    /// </summary>
    public static class CommandsParser
    {
        public static ICommand[] Parse(string script)
        {
            List<ICommand> commands = new List<ICommand>();
            string[] lines = script.Split('\n');

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();

                if (line.Length > 0)
                {
                    string[] parts = line.Split(new[] { ' ' }, 2);
                    string arguments = parts.Length > 1 ? parts[1].Trim() : string.Empty;

                    try
                    {
                        commands.Add(CreateCommand(parts[0], arguments));
                    }
                    catch (FormatException e)
                    {
                        throw new FormatException("Line " + (i + 1) + " of the comic script: " + e.Message, e);
                    }
                }
            }

            return commands.ToArray();
        }

        static ICommand CreateCommand(string name, string arguments)
        {
            switch (name)
            {
                case "ShowNextFrame":
                    return new ShowNextFrameCommand();
                case "Say":
                    // "0 Name: message": the balloon index, then the speaker up to the first colon.
                    string[] balloonAndText = arguments.Split(new[] { ' ' }, 2);
                    int colon = balloonAndText.Length > 1 ? balloonAndText[1].IndexOf(':') : -1;
                    if (colon < 0)
                    {
                        throw new FormatException("Say needs a balloon index and \"Name: message\".");
                    }
                    return new SayCommand(int.Parse(balloonAndText[0], CultureInfo.InvariantCulture),
                        balloonAndText[1].Substring(0, colon).Trim(),
                        balloonAndText[1].Substring(colon + 1).Trim());
                case "HideFrame":
                    return new HideFrameCommand();
                case "Shake":
                    return new ShakeCommand(float.Parse(arguments, CultureInfo.InvariantCulture));
                case "StartShake":
                    return new StartShakeCommand(float.Parse(arguments, CultureInfo.InvariantCulture));
                case "StopShake":
                    return new StopShakeCommand();
                case "FadeToPrimaryMusic":
                    return new FadeToPrimaryMusicCommand();
                case "FadeToSecondaryMusic":
                    return new FadeToSecondaryMusicCommand();
                case "ShowCredits":
                    return new ShowCreditsCommand();
                case "Wait":
                    return new WaitCommand();
                case "End":
                    return new EndCommand();
                default:
                    throw new FormatException("Unknown command \"" + name + "\".");
            }
        }
    }
}
