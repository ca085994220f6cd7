/*
 * Builds the Forms application. It first records the screen size on MainPage in portrait,
 * device-independent units. It then restores the saved language and skin. Finally it shows the
 * main page inside a NavigationPage if isTutorialVisto was saved as OK, and the Tutorial
 * otherwise.
 */
using System;
using System.Globalization;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Termometro
{
    public class App : Application
    {
        public static App CurrentApp;
        public static bool isDebug = false;

        public const int PAGE_MAIN = 1;

        public App()
        {
            CurrentApp = this;

            InizializzaSchermo();

            // Riprendo la lingua e la skin salvate
            string lingua = Uty.CaricaImpostazioni("Lingua");
            // An empty string means nothing was ever saved, because CaricaImpostazioni defaults to
            // "".
            if (lingua != "")
                CultureInfo.CurrentUICulture = new CultureInfo(lingua, false);

            string skin = Uty.CaricaImpostazioni("Skin");
            // int.Parse throws if the stored Skin text isn't a whole number.
            if (skin != "")
                Skin.setSkin(int.Parse(skin));

            if (Uty.CaricaImpostazioni("isTutorialVisto") == "OK")
                OpenPage(PAGE_MAIN);
            else
                MainPage = new Tutorial();
        }

        public void InizializzaSchermo()
        {
            var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            Double Height = mainDisplayInfo.Height;
            Double Width = mainDisplayInfo.Width;
            Double Density = mainDisplayInfo.Density;

            // rendi corretti i parametri
            if (Width > Height) { double x = Height; Height = Width; Width = x; }
            // For example, a landscape report of 2400 by 1080 pixels at density 2.625 is swapped
            // to 1080 wide and 2400 high, then stored as about 411.4 by 914.3.
            Width /= Density; Height /= Density;

            Termometro.MainPage.ScreenWidth = Width;
            Termometro.MainPage.ScreenHeight = Height;
            Termometro.MainPage.ScreenDensity = Density;
        }

        public void OpenPage(int pagina)
        {
            if (pagina == PAGE_MAIN)
            {
                // Any other page number leaves MainPage as it was.
                MainPage = new NavigationPage(new MainPage());
            }
        }
    }
}
