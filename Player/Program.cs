// Player.exe: the Unity player's part and no more. It applies the project settings, lays out the install
// folder, opens the blank player window, loads the first scene of the build and runs the frame loop on
// the window's thread (one PlayerLoop.Step, then the window's events) until Application.Quit or the
// window closes. See Options for the command line. Its product version has the form ClientInit compares
// (the first 12 characters of ProductVersion against the version an update offers).
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

[assembly: AssemblyInformationalVersion("4.5.1.151201")]

namespace Player
{
    public static class Program
    {
        const int FrameMilliseconds = 16;

        [STAThread]
        public static int Main(string[] args)
        {
            Options options;
            try
            {
                options = Options.Parse(args);
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message);
                return 2;
            }

            string install = PlayerSetup.Prepare(options);
            using (PlayerLog log = new PlayerLog(options.LogFile ?? Path.Combine(Install.DataPath(install), "output_log.txt")))
            {
                log.Write("Player: " + UnityEngine.Application.productName + ", install " + install + ", dataPath " + UnityEngine.Application.dataPath + ", host " + ClientInit.host);
                Console.WriteLine("Player: log " + log.Path);
                PlayerLoop.realTime = true;
                Scenes.Scenes.loading = delegate (string name) { log.Write("Player: loading scene " + name); };
                ScreenWatch screens = new ScreenWatch(log);

                System.Windows.Forms.Application.EnableVisualStyles();
                System.Drawing.Rectangle screen = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                using (PlayerWindow window = new PlayerWindow(UnityEngine.Application.productName, Math.Min(1024, screen.Width), Math.Min(768, screen.Height)))
                {
                    window.Show();
                    System.Windows.Forms.Application.DoEvents();
                    window.UpdateScreen();

                    PlayerLoop.LoadLevelNow(Scenes.Scenes.First);
                    Stopwatch frame = new Stopwatch();
                    while (!PlayerLoop.hasQuit)
                    {
                        frame.Restart();
                        if (window.UpdateScreen()) log.Write("Player: window " + UnityEngine.Screen.width + "x" + UnityEngine.Screen.height);
                        PlayerLoop.Step();
                        screens.Check();
                        System.Windows.Forms.Application.DoEvents();
                        if (window.Closed)
                        {
                            // Closing the window quits as in Unity: one more frame sends OnApplicationQuit.
                            UnityEngine.Application.Quit();
                            PlayerLoop.Step();
                            break;
                        }
                        int rest = FrameMilliseconds - (int)frame.ElapsedMilliseconds;
                        if (rest > 0) Thread.Sleep(rest);
                    }
                    log.Write("Player: quit after " + Time.frameCount + " frames");
                }
            }
            return 0;
        }
    }
}
