// The start of the PC program, doing the engine host's part: it registers the scenes, loads build index 0 and runs
// the player loop (a frame each 1/30 s of the clock) until Application.Quit. Ctrl+C asks the program to quit.
using System;
using UnityEngine;
using UnityEngine.StandIn;

namespace HouseLayoutPlayer
{
    static class Program
    {
        static int Main()
        {
            int interrupts = 0;
            Console.CancelKeyPress += (sender, e) =>
            {
                // The first Ctrl+C quits through the loop (OnApplicationQuit runs); a second one ends the process.
                e.Cancel = ++interrupts == 1;
                Player.Post(Application.Quit);
            };
            Player.RealTime = true;
            Scenes.Register();
            Player.LoadScene(0);
            Player.RunUntilQuit();
            Console.WriteLine("Application.Quit: the player loop ended after " + Time.frameCount + " frames.");
            return 0;
        }
    }
}
