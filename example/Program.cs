/*
 * Runs a console loop that drives the "BASIC" userkey bar against a controller. Arguments and
 * "set" commands write controller variables, while "down" and "up" commands are routed to the
 * bar's KeyEvent. After each input line, the two key-lock variables and every key's top-right LED
 * type are printed. Both services are registered in the repository before the bar is requested.
 */
using System;
using System.Linq;
using BelneVel.Common.ApplicationServices.UserkeyBar;
using BelneVel.SmartFlexEffector.StatKeyBars.ViewModels;
using BelneVel.SmartHMI.LegacySupport;

namespace BelneVel.SmartFlexEffector.Example
{
    /// <summary>
    /// Does the smartHMI's part for the status key bar: registers the controller and a userkey bar provider,
    /// takes the bar "BASIC" and hands it the key events read from standard input.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Starts the example; each argument NAME=VALUE sets a controller variable before the bar is made.
        /// </summary>
        public static void Main(string[] args)
        {
            var controller = new LegacyKRCInterface();
            // Split with a count of 2 keeps any further '=' in the value, so "A=b=c" sets variable
            // A to "b=c".
            foreach (string[] pair in args.Select(arg => arg.Split('=', 2)))
            {
                controller.Robot.KRLVariables[pair[0]].RawValue = pair[1];
            }

            var repository = new UserkeyBarRepository();
            repository.Services[typeof(ILegacyKRCInterface)] = controller;
            repository.Services[typeof(IUserkeyBarProvider)] = new ToolTipPrinter();
            repository.TryGetUserkeyBar("BASIC", out IUserkeyBar bar);
            foreach (IUserkey key in bar.Userkeys)
            {
                Console.WriteLine($"key {key.ID}: position {bar.Userkeys.IndexOf(key)}, LED {Led(key)}, right {key.ActivationConditions.RequiredRight}");
            }

            string line;
            // ReadLine returns null at end of input, which ends the loop.
            while ((line = Console.ReadLine()) != null)
            {
                // RemoveEmptyEntries drops the empty words that repeated spaces would make, so
                // "set  X  1" still gives three words.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 3 && words[0] == "set")
                {
                    controller.Robot.KRLVariables[words[1]].RawValue = words[2];
                }
                else if (words.Length == 2 && (words[0] == "down" || words[0] == "up"))
                {
                    IUserkey key = bar.Userkeys.FirstOrDefault(k => k.ID == words[1]);
                    if (key == null)
                    {
                        Console.WriteLine($"{words[1]} is not on the bar {bar.BarID}");
                    }
                    else
                    {
                        // The second argument is true for "down" and false for "up".
                        bar.KeyEvent(new KeyEventArgs(key, words[0] == "down"));
                    }
                }
                else
                {
                    Console.WriteLine("give: down KEYID | up KEYID | set NAME VALUE");
                }

                // The status line is printed after every input line, including unrecognised ones.
                Console.WriteLine($"SFE_KEY_LOCK={Value(controller, "SFE_KEY_LOCK")} SFE_KEY_UNLOCK={Value(controller, "SFE_KEY_UNLOCK")} "
                    + string.Join(" ", bar.Userkeys.Select(k => $"{k.ID}.LED={Led(k)}")));
            }
        }

        private static string Led(IUserkey key)
        {
            return key.View.Leds[LayoutPosition.LedTopRight].Type.ToString();
        }

        private static object Value(ILegacyKRCInterface controller, string name)
        {
            object value = controller.Robot.KRLVariables[name].RawValue;
            // Booleans print as TRUE or FALSE, a null value prints as "unset", and anything else
            // prints as is.
            return value is bool b ? (b ? "TRUE" : "FALSE") : value ?? "unset";
        }

        /// <summary>
        /// Serves as the bar's provider by writing each tooltip to the console.
        /// </summary>
        private class ToolTipPrinter : IUserkeyBarProvider
        {
            public void ShowToolTip(IUserkey key, string text)
            {
                Console.WriteLine($"tooltip on {key.ID}: {text}");
            }
        }
    }
}
