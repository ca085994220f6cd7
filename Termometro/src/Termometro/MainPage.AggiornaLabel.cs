/*
 * Refreshes the main page each time it is called: on the UI thread it advances several countdown
 * fields (interstitial ad loading, startup animation, GPS warning, forecast refresh), repaints the
 * indoor and outdoor temperature labels, the weather info and the skin-specific animations, and
 * starts GPS or web requests when a counter reaches a set value. Because every counter drops by
 * one per call, the intervals are counted in calls, so the caller must invoke AggiornaLabel
 * repeatedly. State is shared through MainPage fields and static classes such as Temperatura,
 * DatiMeteo, DatiSensori and Skin. OnAlertYesNoClicked feeds back into the loop by setting
 * AvvisoGps to 20.
 */
using System;

using System.Threading.Tasks;

using Xamarin.Forms;

using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;

namespace Termometro
{
    public partial class MainPage : ContentPage
    {

        // Aggiorno le label delle temperature    
        public void AggiornaLabel()
        {
            // The body runs on the main thread because it writes UI controls. The lambda is async
            // void, so the caller does not wait for the awaits inside, and a later call may start
            // while an earlier one is still awaiting.
            Device.BeginInvokeOnMainThread(async () =>
            {

                if (Foto.FotoPronta == true)
                {

                    // The flag is cleared before the push, so a later call that arrives while the
                    // push is pending does not open a second Foto page.
                    Foto.FotoPronta = false;

                    await Navigation.PushAsync(new Foto(null));

                }

                // The ad countdown is paused while the interstitial is open.
                if (LoadInterstizialeSU > 0 && (!isInterstizialeOpened))
                {

                    LoadInterstizialeSU--;

                }

                // For example, with a counter of 3 the notice reads " <text> (3) ". Values above 5
                // hide the notice, and so does 0.
                if (LoadInterstizialeSU > 0 && LoadInterstizialeSU <= 5)
                {
                    LabCaricamento.Text = " " + AppResources.CaricamentoInserzione + " (" + LoadInterstizialeSU.ToString() + ") ";
                    SLAvvisoCaricamento.IsVisible = true;



                }
                else
                {
                    SLAvvisoCaricamento.IsVisible = false;
                }

                if (LoadInterstizialeSU == 0)
                {

                    // At zero the ad is loaded and the counter restarts from the default, so the
                    // load happens once per cycle.
                    CaricaInterstizialeSU();


                    LoadInterstizialeSU = LoadInterstizialeSU_default;

                }


                // isFirst is also set when the startup countdown ends, so the skin is initialised
                // once more at that point and the Animazione view is hidden.
                if (Skin.isSkinChanged() || isFirst)
                {
                    Animazione.IsVisible = false;
                    InizializzaSkin();       // Inizializzo la skin
                    isFirst = false;

                }


                if (secondi_animazioneAvvio > 0)
                {
                    secondi_animazioneAvvio--;
                }

                // The counter is parked at -1 so this block runs only once. Negative values are
                // never decremented again.
                if (secondi_animazioneAvvio == 0)
                {
                    secondi_animazioneAvvio = -1;
                    isFirst = true;
                    if (CaricaSuStart)
                        VisualizzaInterstizialeStartUP();
                }


                // Aggiorno il valore della temperatura Batteria
                Temperatura.TemperaturaBatteria = DependencyService.Get<IBattery>().getTemperature();
                LabTemperatura.Text = Temperatura.getTemperaturaAmbiente(true);

                // The background image is chosen from the numeric ambient temperature, not from
                // the formatted string.
                Base.Source = Uty.getNomeImg(Temperatura.TemperaturaAmbiente);

                // Cambio il simbolo di gradi SK2
                String uni = Temperatura.getTemperaturaAmbiente(true);

                // The unit labels follow whichever unit appears in the formatted string.
                if (uni.Contains("°F"))
                {
                    LabSK2Misura.Text = "°F";
                    LabSK3Misura.Text = "°F";
                    LabSK4Misura.Text = "°F";
                    LabSK5Misura.Text = "°F";
                    LabSK6Misura.Text = "°F";
                }
                else
                {
                    LabSK2Misura.Text = "°C";
                    LabSK3Misura.Text = "°C";
                    LabSK4Misura.Text = "°C";
                    LabSK5Misura.Text = "°C";
                    LabSK6Misura.Text = "°C";
                }


                // The unit is stripped, then the value is split on a comma, with a period as
                // fallback, so either decimal separator works. Example: "23,5 °C" becomes "23,5",
                // then ["23","5"], giving integer "23" and decimal ".5". A value such as "23"
                // gives one part in both splits, and the labels keep their previous text. SK5 and
                // SK6 only receive the integer part.
                uni = uni.Replace(" °C", "");
                uni = uni.Replace(" °F", "");

                String[] aus = uni.Split(',');

                if (aus.Length == 2)
                {



                    LabTemperaturaSK2Int.Text = aus[0];
                    LabTemperaturaSK2Decimal.Text = "." + aus[1];

                    LabTemperaturaSK3Int.Text = aus[0];
                    LabTemperaturaSK3Decimal.Text = "." + aus[1];

                    LabTemperaturaSK4Int.Text = aus[0];
                    LabTemperaturaSK4Decimal.Text = "." + aus[1];

                    LabTemperaturaSK5Int.Text = aus[0];

                    LabTemperaturaSK6Int.Text = aus[0];

                }
                else
                {
                    aus = uni.Split('.');

                    if (aus.Length == 2)
                    {
                        LabTemperaturaSK2Int.Text = aus[0];
                        LabTemperaturaSK2Decimal.Text = "." + aus[1];

                        LabTemperaturaSK3Int.Text = aus[0];
                        LabTemperaturaSK3Decimal.Text = "." + aus[1];

                        LabTemperaturaSK4Int.Text = aus[0];
                        LabTemperaturaSK4Decimal.Text = "." + aus[1];

                        LabTemperaturaSK5Int.Text = aus[0];

                        LabTemperaturaSK6Int.Text = aus[0];

                    }

                }




                // The outdoor temperature from DatiMeteo goes through the same comma-then-period
                // split. Here no unit is stripped first.
                uni = DatiMeteo.getTemperatura();

                aus = uni.Split(',');

                if (aus.Length == 2)
                {

                    LabTemperaturaSK2OutInt.Text = aus[0];
                    LabTemperaturaSK2OutDecimal.Text = "." + aus[1];
                }
                else
                {
                    aus = uni.Split('.');

                    if (aus.Length == 2)
                    {
                        LabTemperaturaSK2OutInt.Text = aus[0];
                        LabTemperaturaSK2OutDecimal.Text = "." + aus[1];

                    }

                }

                // The outdoor unit label comes from DatiMeteo rather than from the
                // ambient-temperature string above.
                LabTemperaturaSK2OutFormat.Text = DatiMeteo.getTemperaturaLabelCelsius();

                // Aggiorno il nome della città
                LaNomeCitta.Text = DatiMeteo.NomeCitta;

                // Aggiorno le informazioni Vento e Umidità
                LabUmidita.Text = DatiMeteo.getUmidita();

                LabVento.Text = DatiMeteo.getVento();


                // Aggiorno l'immagine meteo
                IcoMeteo.Source = DatiMeteo.getMeteoStringImg();


                // Skin 4 picks an animation by band: below 13, 13 up to 25, 25 up to 35, and 35 up
                // to 50, with lower bounds included. Example: 30.2 gives sk4_25a35.json. At 50 or
                // above, the initial value is kept.
                if (Skin.IDSKIN == 4)
                {
                    string nomeanimazione = "sk4_13a25.json";

                    double temperatura_aus = Temperatura.TemperaturaAmbiente;

                    if (temperatura_aus < 13)
                    {
                        nomeanimazione = "sk4_m10a13.json";
                    }
                    else
                    if (temperatura_aus >= 13 && temperatura_aus < 25)
                    {
                        nomeanimazione = "sk4_13a25.json";
                    }
                    else
                    if (temperatura_aus >= 25 && temperatura_aus < 35)
                    {
                        nomeanimazione = "sk4_25a35.json";
                    }
                    else
                    if (temperatura_aus >= 35 && temperatura_aus < 50)
                    {
                        nomeanimazione = "sk4_35a50.json";
                    }

                    AnimationViewSK4_1.Animation = nomeanimazione;
                }

                // Skin 5 bands include their upper bound: 18 gives sk5_0_18.json, 18.1 gives
                // sk5_18a27.json. Above 60, the initial value is kept.
                if (Skin.IDSKIN == 5)
                {
                    string nomeanimazione = "sk5_18a27.json";

                    double temperatura_aus = Temperatura.TemperaturaAmbiente;

                    if (temperatura_aus <= 18)
                    {
                        nomeanimazione = "sk5_0_18.json";
                    }
                    else

                    if (temperatura_aus > 18 && temperatura_aus <= 27)
                    {
                        nomeanimazione = "sk5_18a27.json";
                    }
                    else

                    if (temperatura_aus > 27 && temperatura_aus <= 35)
                    {
                        nomeanimazione = "sk5_27a35.json";
                    }
                    else

                    if (temperatura_aus > 35 && temperatura_aus <= 60)
                    {
                        nomeanimazione = "sk5_35a60.json";
                    }

                    AnimationViewSK5_1.Animation = nomeanimazione;
                }

                // Skin 6 uses the same bands as skin 5, with its own file names.
                if (Skin.IDSKIN == 6)
                {

                    string nomeanimazione = "sk6_18a27.json";

                    double temperatura_aus = Temperatura.TemperaturaAmbiente;

                    if (temperatura_aus <= 18)
                    {
                        nomeanimazione = "sk6_0a18.json";
                    }
                    else

                    if (temperatura_aus > 18 && temperatura_aus <= 27)
                    {
                        nomeanimazione = "sk6_18a27.json";
                    }
                    else

                    if (temperatura_aus > 27 && temperatura_aus <= 35)
                    {
                        nomeanimazione = "sk6_27a35.json";
                    }
                    else

                    if (temperatura_aus > 35 && temperatura_aus <= 60)
                    {
                        nomeanimazione = "sk6_35a60.json";
                    }




                    AnimationViewSK6_1.Animation = nomeanimazione;
                }



                // Chiamo il metodo di apertura della finestra di impostazioni del GPS
                if (DatiSensori.isSensoreGpsDisabilitato && AvvisoGps == 20 && Skin.IDSKIN == 2)
                {
                    // Runs when AvvisoGps is exactly 20, the value OnAlertYesNoClicked sets after
                    // the user accepts. It fires only on skin 2 while GPS is still disabled.
                    DependencyService.Get<IAppSettingsHelper>().RequestGPS();
                }

                // Didascalia sensore del GPS disabilitato
                if (DatiSensori.isSensoreGpsDisabilitato && AvvisoGps <= 0 && Skin.IDSKIN == 2)
                {

                    // The counter is reset to 30 before the decrement below, so the next call sees
                    // 29 and the alert can recur about every 30 calls. The alert and the "NO -
                    // GPS" city name only appear when permissions are granted.
                    AvvisoGps = 30;

                    if (isPermessiGpsGarantiti)
                    {
                        DatiMeteo.NomeCitta = "NO - GPS";
                        OnAlertYesNoClicked(AppResources.GPSNonAttivo, AppResources.GPSNonAttivo_dec, AppResources.Si, AppResources.No, 1);
                    }

                }

                // This single decrement drives the checks at 20 and 8 as the counter passes those
                // values.
                if (AvvisoGps > 0)
                    AvvisoGps--;

                // Di tanto in tanto chiedo alla parte di gestione del GPS di aggiornare la posizione
                if (AvvisoGps == 8 && DatiSensori.isSensoreGpsDisabilitato && (!DatiSensori.isDatiGpsAggiornati))
                {

                    // This step is awaited, so the forecast step below waits until the GPS start
                    // completes.
                    await Gps.AvviaGPS();
                }

                // Quando ho i dati del GPS aggiornati scarico i dati del Forecast ed il nome della città
                if (DatiSensori.isDatiGpsAggiornati)
                {
                    // The forecast and the city name are fetched only while the forecast is not
                    // yet updated and the counter is 0. Setting the counter to 10 and decrementing
                    // it once per call spaces repeat attempts about 10 calls apart.
                    if (!DatiForecast.isAggiornati && ContatoreForecast == 0)
                    {

                        await WebService.GetDatiForecast(DatiSensori.PosizioneCorrenteGps.latatiduine, DatiSensori.PosizioneCorrenteGps.longitudine);
                        DatiMeteo.NomeCitta = await WebService.getNomeCitta(DatiSensori.PosizioneCorrenteGps.latatiduine, DatiSensori.PosizioneCorrenteGps.longitudine);

                        ContatoreForecast = 10;

                    }

                    if (ContatoreForecast > 0)
                    {
                        ContatoreForecast--;
                    }

                }

            });
        }

        public void OnAlertYesNoClicked(string Titolo, string Testo, string Si, string No, int Tipo)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // DisplayAlert returns true for the accept button, and only Tipo 1 acts on it.
                // Setting AvvisoGps to 20 makes the next AggiornaLabel call request GPS if it is
                // still disabled on skin 2.
                if (await this.DisplayAlert(Titolo, Testo, Si, No) && Tipo == 1)
                {
                    AvvisoGps = 20;
                    DependencyService.Get<IAppSettingsHelper>().OpenAppSettings();
                }


            });
        }


        private async void ScattaFoto2()
        {

            // CapturePhotoAsync returns null when no photo is taken, which ends the method.
            var photo = await MediaPicker.CapturePhotoAsync();

            if (photo == null)
                return;

            // The using declaration disposes the photo stream when the method returns.
            using var stream = await photo.OpenReadAsync();

            using (MemoryStream memory = new MemoryStream())
            {

                // The captured image is copied into an in-memory buffer that is disposed at the
                // end of this block.
                stream.CopyTo(memory);
                memory.ToArray();

            }


        }


        private async Task ScattaFoto()
        {

            // Opens the ShotPhoto page modally.
            await Navigation.PushModalAsync(new ShotPhoto());
        }




    }



}
