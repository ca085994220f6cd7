/*
 * An information page that shows a disclaimer filled with the app version and current year, sizes
 * its header and logo from the screen width, and flips a stored setting after repeated logo taps.
 * InitializeComponent runs first because the named controls are only created there.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Termometro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Informazioni : ContentPage
    {
        /// <summary>
        /// Static, so taps count across every instance of the page; it reaches zero on the fifth
        /// tap overall and then keeps going negative.
        /// </summary>
        public static int contatore = 5;
        

        public Informazioni()
        {
            InitializeComponent();
            InizializzaLingua();
            InizializzaSchermo();            
            InizializzaEventi();
            CaricaBanner();

        }

        private void CaricaBanner()
        {
        } // CaricaBanner()


        public void InizializzaLingua()
        {
            string Versione_report = DependencyService.Get<IAppVersion>().GetVersion();
            string t = AppResources.Disclaimer;
            var thisYear = DateTime.Now.Year;
            // The Disclaimer resource is used as a format string: {0} receives the version and {1}
            // the year.
            this.NomeApp_desc.Text = String.Format(t, Versione_report, thisYear);
        }

        public void InizializzaEventi()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) => {
                Device.BeginInvokeOnMainThread(() =>
                {
                    contatore--;
                    if (contatore == 0)
                    {
                        string isBloccoBanner50 = Uty.CaricaImpostazioni("isBloccoBanner50");
                        // A missing setting counts as not "OK", so the first toggle writes "OK".
                        if (isBloccoBanner50 != null && isBloccoBanner50 == "OK")
                        {

                            Uty.SalvaImpostazioni("isBloccoBanner50", "NO");
                        }
                        else
                        {
                            Uty.SalvaImpostazioni("isBloccoBanner50", "OK");
                        }
                    }
                    else
                        return;
                });
            };
            this.LogoApp.GestureRecognizers.Add(tapGestureRecognizer);
        }

        public void InizializzaSchermo()
        {
            var WidthScreen = MainPage.ScreenWidth;

            // For example, a width of 400 gives 20, so the logo margin is 20 on top and 2 on the
            // bottom.
            double mediaWH = WidthScreen / 20;

            this.Header_logo.WidthRequest = WidthScreen / 2.4f;
            this.Header.HeightRequest = WidthScreen / 8;
            this.Header_logo.Margin = new Thickness(0, mediaWH, 0, mediaWH / 10);
            this.LogoApp.WidthRequest = MainPage.ScreenWidth / 3.5;
        }



    } // chiusura classe
}
