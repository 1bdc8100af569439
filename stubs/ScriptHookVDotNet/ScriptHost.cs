// The stand-in script host's own loop, a short program run from the game's folder: it loads
// scripts/*.dll and creates each Script in them, then reads commands from standard input, one a
// line: a Keys name (F5, Up, Down, Left, Right, Return, Back) is raised as KeyDown and counts as
// pressed for the next frame, which runs at once; "wait N" runs frames for N ms of real time;
// "drive" and "walk" put the player into and out of the vehicle. The end of input ends the run.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;

namespace ScriptHost
{
    public static class Program
    {
        public static void Main()
        {
            Game.Player = new Player();
            Function.RequestedAssets.Clear();
            Vehicle vehicle = new Vehicle();
            List<Script> scripts = new List<Script>();
            foreach (string file in Directory.GetFiles("scripts", "*.dll"))
            {
                foreach (Type type in Assembly.LoadFrom(file).GetTypes())
                {
                    if (type.IsSubclassOf(typeof(Script)) && !type.IsAbstract)
                    {
                        scripts.Add((Script)Activator.CreateInstance(type));
                    }
                }
            }

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ');
                if (words[0] == "drive" || words[0] == "walk")
                {
                    Game.Player.Character.CurrentVehicle = words[0] == "drive" ? vehicle : null;
                }
                else if (words[0] == "wait" && words.Length == 2 && int.TryParse(words[1], out int milliseconds))
                {
                    Stopwatch clock = Stopwatch.StartNew();
                    while (clock.ElapsedMilliseconds < milliseconds)
                    {
                        RunFrame(scripts);
                    }
                }
                else if (Enum.TryParse(words[0], out Keys key))
                {
                    Game.PressedKeys.Add(key);
                    scripts.ForEach(script => script.RaiseKeyDown(key));
                    RunFrame(scripts);
                }
                else
                {
                    Console.WriteLine("Unknown command: " + line);
                }
            }
        }

        // One frame: the Windows Forms queue is pumped, so the scripts' timers fire, the driven
        // vehicle moves forward, and each script's Tick is raised.
        private static void RunFrame(List<Script> scripts)
        {
            Thread.Sleep(16);
            Application.DoEvents();
            Vehicle vehicle = Game.Player.Character.CurrentVehicle;
            if (vehicle != null)
            {
                vehicle.Position = new Vector3(vehicle.Position.X, vehicle.Position.Y + 1f, vehicle.Position.Z);
            }
            scripts.ForEach(script => script.RaiseTick());
            Game.PressedKeys.Clear();
        }
    }
}
