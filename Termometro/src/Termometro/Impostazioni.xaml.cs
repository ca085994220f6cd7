/*
 * Builds the settings page: the constructor fills the texts, sizes controls from the screen width
 * and attaches tap actions that open other pages, close this one or launch a link. The language
 * and temperature-unit choices are read from stored settings through Uty.CaricaImpostazioni and
 * written back through Uty.SalvaImpostazioni by the two picker handlers. A language change also
 * sets CurrentUICulture and reruns InizializzaLingua, so the labels are reloaded from AppResources
 * in the new culture.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.UI.Views;

namespace Termometro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
        public partial class Impostazioni : ContentPage
    {

        public Impostazioni()
        {
            // Must run first, because every following method reads or sets controls that the XAML
            // creates here.
            InitializeComponent();

            InizializzaLingua();
            InizializzaSchermo();
            InizializzaEventi();
            CaricaBanner();
        }

        private void CaricaBanner()
        {
        }

        //Inizializza i testi della pagina
        public void InizializzaLingua()
        {
            LabImpostazioni.Text = AppResources.Impostazioni;
            // Shows the current skin name from Skin rather than a resource text.
            Lab_skin_sel.Text = Skin.getSkinName();
            Lab_Informazioni.Text = AppResources.Informazioni;
            Lab_Calibrazione.Text = AppResources.Calibrazione;
            Lab_aggiornamento.Text = AppResources.Aggiornamento;
            Lab_UnitaMisure.Text = AppResources.UnitaMisure;
            Lab_Vota.Text = AppResources.VotaApplicazione;
            Lab_language.Text = AppResources.Lingua;
            Lab_skin.Text = AppResources.Skin;
            


            // Only the stored string "OK" selects Fahrenheit at index 1. Any other returned value
            // selects Celsius at index 0. Picker_Unit_SelectedIndexChanged writes the same "OK"
            // and "NO" values.
            if (Uty.CaricaImpostazioni("isGrafiF") == "OK")
                Picker_Unit.SelectedIndex = 1;
            else
                Picker_Unit.SelectedIndex = 0;

            //lingua
            string lin = Uty.CaricaImpostazioni("Lingua");
            // These are substring tests and the first match wins, so "en-US" gives 0. Any code not
            // listed falls back to English at 0. The index order from en through zh must match the
            // order in PicketLanguage_SelectedIndexChanged.
            if (lin.Contains("en"))
                PicketLanguage.SelectedIndex = 0;
            else if (lin.Contains("it"))
                PicketLanguage.SelectedIndex = 1;
            else if (lin.Contains("ja"))
                PicketLanguage.SelectedIndex = 2;
            else if (lin.Contains("fr"))
                PicketLanguage.SelectedIndex = 3;
            else if (lin.Contains("es"))
                PicketLanguage.SelectedIndex = 4;
            else if (lin.Contains("pt"))
                PicketLanguage.SelectedIndex = 5;
            else if (lin.Contains("de"))
                PicketLanguage.SelectedIndex = 6;
            else if (lin.Contains("ru"))
                PicketLanguage.SelectedIndex = 7;
            else if (lin.Contains("zh"))
                PicketLanguage.SelectedIndex = 8;
            else
                PicketLanguage.SelectedIndex = 0;

            //Versione dell'app
            string version = DependencyService.Get<IAppVersion>().GetVersion();
            // Version and build come from the platform implementation registered for IAppVersion
            // in DependencyService.
            int build = DependencyService.Get<IAppVersion>().GetBuild();

            Lab_version.Text = "Ver. " + version;
            // For example, build 42 shows as " (build 42) ", with spaces on both sides.
            Lab_build.Text = " (build " + build + ") ";
        }

        //Inizializza la grafica della scehrmata
        public void InizializzaSchermo()
        {
            // All sizes scale with MainPage.ScreenWidth. On a width of 1080 the logo is 540 wide
            // and the back arrow is 54 high.
            LogoHeader.WidthRequest = MainPage.ScreenWidth * 0.5;
            Img_back.HeightRequest = MainPage.ScreenWidth / 20;

            //l'altezza della freccia è proporzionale alla dimensione dello schermo
            Picker_Unit.WidthRequest = MainPage.ScreenWidth/3;
            // Both pickers and the skin label share a third of the width, for example 120 on a
            // width of 360.
            PicketLanguage.WidthRequest = MainPage.ScreenWidth/3;

            Lab_skin_sel.WidthRequest = MainPage.ScreenWidth/3; 
        }

        //Associa i tocchi ai pulsanti della pagina
        public void InizializzaEventi()
        {
            //Pulsante per cambiare skin
            TapGestureRecognizer tocco = new TapGestureRecognizer();
            // Each handler passes its navigation to the main thread, because pushing or popping
            // pages changes the UI.
            tocco.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PushModalAsync(new SkinSelect());
                });
            };
            ButtCambiaSkin.GestureRecognizers.Add(tocco);

            // Reusing the variable is harmless, since the previous recognizer is already attached
            // to ButtCambiaSkin.
            tocco = new TapGestureRecognizer();
            tocco.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Back closes this page by popping the top page of the modal stack.
                    await Navigation.PopModalAsync();
                });
            };
            Back.GestureRecognizers.Add(tocco);

            tocco = new TapGestureRecognizer();
            tocco.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PushModalAsync(new AutoCalibrate());  
                });
            };
            ButtCalibrazione.GestureRecognizers.Add(tocco);


            tocco = new TapGestureRecognizer();
            tocco.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PushModalAsync(new Informazioni()); 
                });
            };
            ButtInformazioni.GestureRecognizers.Add(tocco);


            //Pulsante per selezionare unità di misura
            tocco = new TapGestureRecognizer();
            tocco.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Giving the picker focus opens its selection list, so tapping the whole row
                    // picks the unit.
                    Picker_Unit.Focus();
                });
            };
            ButtMisure.GestureRecognizers.Add(tocco);


            //Pulsante per votare
            tocco = new TapGestureRecognizer();
            tocco.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Launcher.OpenAsync(new Uri(MainPage.urlAppAndroid));
                });
            };
            Lab_Vota.GestureRecognizers.Add(tocco);
            // The same recognizer is attached to both views, so the vote label and Aggiornamento
            // open the same store URL.
            Aggiornamento.GestureRecognizers.Add(tocco);
        }

        //Cambia lingua
        void PicketLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each branch saves the language code, sets the UI culture and reloads the texts.
            // Passing false to CultureInfo makes it ignore the user's overrides of that culture's
            // settings. Indexes outside 0 to 8, such as -1 when nothing is selected, leave
            // everything unchanged.
            if (((Picker)sender).SelectedIndex == 0)
            {
                Uty.SalvaImpostazioni("Lingua", "en");
                CultureInfo.CurrentUICulture = new CultureInfo("en", false);
                // InizializzaLingua reads back the code just saved and sets the same SelectedIndex
                // again, along with the unit picker and the version labels.
                InizializzaLingua();
            }
            else if (((Picker)sender).SelectedIndex == 1)
            {
                Uty.SalvaImpostazioni("Lingua", "it");
                CultureInfo.CurrentUICulture = new CultureInfo("it", false);
                InizializzaLingua();
            }
            else if (((Picker)sender).SelectedIndex == 2)
            {
                Uty.SalvaImpostazioni("Lingua", "ja");
                CultureInfo.CurrentUICulture = new CultureInfo("ja", false);
                InizializzaLingua();
            }
            else if (((Picker)sender).SelectedIndex == 3)
            {
                Uty.SalvaImpostazioni("Lingua", "fr");
                CultureInfo.CurrentUICulture = new CultureInfo("fr", false);
                InizializzaLingua();
            }
            else if (((Picker)sender).SelectedIndex == 4)
            {
                Uty.SalvaImpostazioni("Lingua", "es");
                CultureInfo.CurrentUICulture = new CultureInfo("es", false);
                InizializzaLingua();
            }
            else if (((Picker)sender).SelectedIndex == 5)
            {
                Uty.SalvaImpostazioni("Lingua", "pt");
                CultureInfo.CurrentUICulture = new CultureInfo("pt", false);
                InizializzaLingua();
            }
            else if (((Picker)sender).SelectedIndex == 6)
            {
                Uty.SalvaImpostazioni("Lingua", "de");
                CultureInfo.CurrentUICulture = new CultureInfo("de", false);
                InizializzaLingua();
            }
            else if (((Picker)sender).SelectedIndex == 7)
            {
                Uty.SalvaImpostazioni("Lingua", "ru");
                CultureInfo.CurrentUICulture = new CultureInfo("ru", false);
                InizializzaLingua();
            }
            else if (((Picker)sender).SelectedIndex == 8)
            {
                Uty.SalvaImpostazioni("Lingua", "zh");
                CultureInfo.CurrentUICulture = new CultureInfo("zh", false);
                InizializzaLingua();
            }
        }  

        //Scambia fra le unità di misura
        void Picker_Unit_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The as cast gives null if the sender is not a Picker.
            var picker = sender as Picker;

            // Index -1, with nothing selected, saves nothing, so the stored unit stays as it was.
            if (picker.SelectedIndex == 0) //C°
            {
                Uty.SalvaImpostazioni("isGrafiF", "NO");
            }
            else if (picker.SelectedIndex == 1) //F
            {
                Uty.SalvaImpostazioni("isGrafiF", "OK");
            }
        }
    }
}
