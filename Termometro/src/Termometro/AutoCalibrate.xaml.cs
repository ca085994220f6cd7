/*
 * Shows a calibration page where a slider sets a manual temperature offset. It also shows a sensor
 * quality rating worked out from the device brand and model. The constructor fills labels, loads
 * the saved offset into the slider and wires tap handlers. It then refreshes the readings once and
 * starts a five-second timer that keeps refreshing while the page is on the modal stack. Slider
 * changes update Temperatura.TemperaturaTaratura and persist it through Uty. A tap sequence on two
 * icons sets App.isDebug, which reveals a debug label.
 */
using System;
using System.Linq;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Termometro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AutoCalibrate : ContentPage
    {


        /// <summary>
        /// Count taps on Img_IcoInfo (A) and on Img_ico_skin (B); AggiornaLabel checks them for the
        /// debug sequence.
        /// </summary>
        public int contatoreA = 0;
        public int contatoreB = 0;

        /// <summary>
        /// Counts ValueChanged events ignored so far; Slider_ValueChanged skips the first two.
        /// </summary>
        int isFirst = 0;

        public AutoCalibrate()
        {
            InitializeComponent();

            InizializzaSchermo();
            InizializzaLingua();
            InizializzaValori();
            InizializzaEventi();

            // Runs after InizializzaValori because it reads Lab_Marca and Lab_Modello, which that
            // method fills.
            AggiornaLabel();
            AvviaTimer();
        }
        public void InizializzaSchermo()
        {
            LogoHeader.WidthRequest = MainPage.ScreenWidth * 0.50;

            Img_back.HeightRequest = MainPage.ScreenWidth / 20;
        }
        public void InizializzaLingua()
        {
            LabImpostazioni.Text = AppResources.Calibrazione;


            Lab_Calibrazione.Text = AppResources.Calibrazione;

            Lab_Reset.Text = AppResources.Reset;

        }
        public void InizializzaValori()
        {
       
            Lab_Modello.Text = Uty.getDeviceModello();
            Lab_Marca.Text = Uty.getDeviceMarca();

            //CARICO IL VALORE
            double temp_tara = Uty.CaricaImpostazioniDouble("TaraturaManual");
            // Maps the offset onto the slider with 50 as zero and ten slider units per degree, so
            // a stored 1.5 becomes 65.
            SliderTaratura.Value = temp_tara * 10 + 50;
        }
        public void InizializzaEventi()
        {
            var Lab_ResetTap = new TapGestureRecognizer();
            Lab_ResetTap.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Value 50 maps to an offset of 0. Once the first two events have passed, a
                    // change here runs Slider_ValueChanged, which stores "OK", so the "NO" written
                    // next is the last value saved.
                    SliderTaratura.Value = 50;

                    Uty.SalvaImpostazioni("AggiornaTaraturaManual", "NO");
                });
            };
            Lab_Reset.GestureRecognizers.Add(Lab_ResetTap);

            var BackTap = new TapGestureRecognizer();
            BackTap.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PopModalAsync();
                });
            };
            Back.GestureRecognizers.Add(BackTap);


            var Img_IcoInfoTap = new TapGestureRecognizer();
            Img_IcoInfoTap.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    contatoreA++;
                });
            };
            Img_IcoInfo.GestureRecognizers.Add(Img_IcoInfoTap);

            var Img_ico_skinTap = new TapGestureRecognizer();
            Img_ico_skinTap.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // A tap on this icon counts toward B only after exactly two info taps.
                    // Otherwise it clears A, but B is never cleared.
                    if (contatoreA == 2)
                    {
                        contatoreB++;
                       
                    }
                    else
                    {
                        contatoreA = 0;
                    }
                });
            };
            Img_ico_skin.GestureRecognizers.Add(Img_ico_skinTap);
        }
        public void AvviaTimer()
        {
            Device.StartTimer(new TimeSpan(0, 0, 5), () =>
            {
                AggiornaLabel();

                // Returning false stops the timer, so refreshing ends once the page has been
                // popped.
                return Navigation.ModalStack.Contains(this); 
            });

        }

        public void AggiornaLabel()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                Lab_ValCal.Text = Temperatura.getTemperaturaAmbiente(true);

                //STIMA QUALITA' SENSORE
                int val = 0;
                // Adds points by brand (50, 30 or 20); an unlisted brand adds nothing.
                if (Lab_Marca.Text.ToLower()== "samsung") { val += 50; }
                if (Lab_Marca.Text.ToLower() == "google") { val += 50; }
                if (Lab_Marca.Text.ToLower() == "vivo") { val += 30; }
                if (Lab_Marca.Text.ToLower() == "sony") { val += 30; }
                if (Lab_Marca.Text.ToLower() == "sharp") { val += 30; }
                if (Lab_Marca.Text.ToLower() == "oppo") { val += 30; }
                if (Lab_Marca.Text.ToLower() == "lge") { val += 30; }
                if (Lab_Marca.Text.ToLower() == "lenovo") { val += 30; }
                if (Lab_Marca.Text.ToLower() == "xiaomi") { val += 20; }
                if (Lab_Marca.Text.ToLower() == "realme") { val += 20; }
                if (Lab_Marca.Text.ToLower() == "motorola") { val += 20; }
                if (Lab_Marca.Text.ToLower() == "huawei") { val += 20; }

                if (Lab_Modello.Text == "SM-S918B") { val += 50; }
                // A model containing "pro" adds 20, so a Xiaomi "pro" model scores 40 and gets the
                // good-quality rating.
                if (Lab_Modello.Text.ToLower().Contains("pro") ) { val += 20; }

                Temperatura.TemperaturaTaratura_server_accuratezza = val;

                // Bands are above 70 for high, 31–70 for good, 1–30 for low, and 0 for no
                // calibration; a Samsung SM-S918B scores 100.
                if (Temperatura.TemperaturaTaratura_server_accuratezza > 70)
                {
                    Img_IcoStatus.Source = "quality_100.png";
                    Lab_PresenteNelDB.Text = AppResources.Sensore_altaqualita;
                }
                else if (Temperatura.TemperaturaTaratura_server_accuratezza <= 70 && Temperatura.TemperaturaTaratura_server_accuratezza > 30)
                {
                    Img_IcoStatus.Source = "quality_50.png";
                    Lab_PresenteNelDB.Text = AppResources.Sensore_buonaqualita;
                }
                else if (Temperatura.TemperaturaTaratura_server_accuratezza <= 30 && Temperatura.TemperaturaTaratura_server_accuratezza > 0)
                {
                    Img_IcoStatus.Source = "quality_30.png";
                    Lab_PresenteNelDB.Text = AppResources.Sensore_bassaqualita;
                }
                else
                {
                    Img_IcoStatus.Source = "quality_0.png";
                    Lab_PresenteNelDB.Text = AppResources.Sensore_senzacalibrazione;
                }


                // The debug flag is only checked here, so it takes effect on the next refresh
                // (timer or slider) after two info taps followed by seven skin taps.
                if (contatoreA == 2 && contatoreB == 7)
                {
                    App.isDebug = true;
                }
                if (App.isDebug)
                {
                    LabDebug.Text = Uty.getDatiDebug();
                    LabDebug.IsVisible = true;
                }
                else { LabDebug.IsVisible = false; }

            });

        }

        private void Slider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Skips the first two events so that values set while the page is being built, such as
            // the load in InizializzaValori, are not saved back as a manual change.
            if (isFirst < 2)
            {
                isFirst++;
                return;
            }

            var newValue = ((Slider)sender).Value;
            // Inverts the mapping used when loading, e.g. slider 65 gives (65-50)/10 = 1.5.
            newValue = (newValue-50) / 10;

            Temperatura.TemperaturaTaratura = newValue;
            AggiornaLabel();
            Uty.SalvaImpostazioniDouble("TaraturaManual", newValue);
            Uty.SalvaImpostazioniDouble("TemperaturaTaratura_server_congelato", Temperatura.TemperaturaTaratura);
            Uty.SalvaImpostazioni("AggiornaTaraturaManual", "OK");

           
            // Stores the current minute count plus a fixed number of minutes under
            // CheckMinutiTaratura.
            long tab_apertaE = Uty.getTimeTotaleMinuti_int() + 2160000;
            Uty.SalvaImpostazioniDouble("CheckMinutiTaratura", tab_apertaE);
        }
    }
}
