/*
 * Turns a web page rendered off screen into a HUD image. When the page finishes loading, a timer
 * captures the browser every ten seconds, writes the capture to a PNG and loads it as a game
 * texture. The raw-frame render handler draws that texture, scaled from a 1920x1080 layout. The
 * texture field is shared between the timer thread and the render handler, and nothing is drawn
 * until the first capture succeeds.
 */
using CefSharp;
using CefSharp.OffScreen;
using Rage;
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;

namespace PoliceLifeS.Scripts.GUI
{
    internal class PoliceRadioCef
    {
        static readonly string url = "https://portal.example/";
        static ChromiumWebBrowser browser;

        static Texture screenshotTexture;
        static System.Timers.Timer screenshotTimer;

        public static void InitPoliceRadio()
        {
        }

        private static void OnPageLoaded(object sender, LoadingStateChangedEventArgs e)
        {
            // The event fires both when loading starts and when it ends; only the end starts the
            // loop.
            if (!e.IsLoading)
            {
                // Die Seite wurde erfolgreich geladen, starte den Screenshot-Loop
                Rage.Game.LogTrivial("Page loaded.");
                StartScreenshotLoop();
            }
        }

        private static void StartScreenshotLoop()
        {
            // Timer starten, um den Screenshot-Loop alle 10 Sekunden zu starten
            screenshotTimer?.Dispose(); // a page that loads again replaces the loop
            screenshotTimer = new System.Timers.Timer(10000); // 10 Sekunden
            screenshotTimer.Elapsed += async (s, e) =>
            {
                // The handler is an async lambda, so an uncaught exception would escape on a pool
                // thread; here a failed capture is only logged and the next tick tries again.
                try
                {
                    await TakeScreenshot();
                }
                catch (Exception ex)
                {
                    Rage.Game.LogTrivial("Police radio screenshot failed: " + ex.Message);
                }
            };
            screenshotTimer.Start();
        }

        private static async Task TakeScreenshot()
        {
            byte[] screenshotData = await browser.CaptureScreenshotAsync();
            string filenamePath = System.IO.Path.Combine("plugins/LSPDFR/PoliceLifeS/GUITexture/", "policeradio_temp.png");
            File.WriteAllBytes(filenamePath, screenshotData);

            screenshotTexture = Rage.Game.CreateTextureFromFile(filenamePath);
        }

        public static void Game_RawFrameRender(object sender, GraphicsEventArgs e)
        {
            if (!Rage.Game.IsPaused && screenshotTexture != null)
            {
                // At 1920x1080 this draws a 150x300 box at x 325, y 1080-300-20 = 760; at 1280x720
                // it is 100x200 at x 216, y 720-300-13 = 407, because the subtracted 300 is not
                // scaled.
                e.Graphics.DrawTexture(screenshotTexture, ResolutionWidth(325),Rage.Game.Resolution.Height-300- ResolutionHeight(20), ResolutionWidth(150), ResolutionHeight(300));
            }
        }
        /// <summary>
        /// Multiplying before dividing keeps integer precision; 1280*325/1920 truncates to 216.
        /// </summary>
        static int ResolutionWidth(int width, int originalScreenWidth = 1920)
        {
            return (Rage.Game.Resolution.Width * width) / originalScreenWidth;
        }
        static int ResolutionHeight(int height, int originalScreenHeight = 1080)
        {
            return (Rage.Game.Resolution.Height * height) / originalScreenHeight;
        }
    }
}
