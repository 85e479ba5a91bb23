/*
 * The start: loads location_home, then runs frames at about 30 a second while it reads typed
 * commands from standard input, until `quit`, the end of input or the game quits; then it ends the
 * game's objects as Unity does on quit.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            Player.Start();
            var line = Task.Run(Console.In.ReadLine);
            while (!EngineHost.QuitRequested)
            {
                if (!line.IsCompleted)
                {
                    EngineHost.Frame();
                    Thread.Sleep(33);
                    continue;
                }
                if (line.Result == null || line.Result.Trim() == "quit")
                    break;
                Console.WriteLine("> " + line.Result);
                try
                {
                    Run(line.Result.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
                line = Task.Run(Console.In.ReadLine);
            }
            Player.Quit();
        }

        private static void Run(string[] words)
        {
            switch (words.Length > 0 ? words[0] : "")
            {
                case "show": Console.Write(Player.Show()); break;
                case "click": Player.Click(words[1]); break;
                case "touch": Player.Touch(words[1]); break;
                case "enter": Player.Enter(words[1]); break;
                case "drag": Player.Drag(words[1], Number(words[2]), Number(words[3])); break;
                case "wait": Player.Wait(Number(words[1])); break;
                case "back": Player.Back(); break;
                case "": break;
                default: Console.WriteLine("commands: show, click NAME, touch NAME, enter NAME, drag NAME DX DY, wait SECONDS, back, quit"); break;
            }
        }

        private static float Number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }
    }
}
