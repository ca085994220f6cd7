/*
 * Static helpers built on Xamarin.Essentials. Settings are strings in Preferences, where "" means
 * absent, and doubles are kept as invariant round-trip text. It also gives the device make and
 * model, a minute counter, image names chosen by temperature band and current skin, and a debug
 * summary of sensor and forecast data.
 */
using System;
using System.Globalization;
using Xamarin.Essentials;

namespace Termometro
{
    public static class Uty
    {
        // Impostazioni salvate sul telefono
        public static void SalvaImpostazioni(string chiave, string valore)
        {
            Preferences.Set(chiave, valore);
        }

        public static string CaricaImpostazioni(string chiave)
        {
            return Preferences.Get(chiave, "");
        }

        public static void SalvaImpostazioniDouble(string chiave, double valore)
        {
            // The "R" format with invariant culture writes 21.5 as "21.5" on any locale, so
            // ConvertToDouble reads it back exactly even where the decimal separator is a comma.
            Preferences.Set(chiave, valore.ToString("R", CultureInfo.InvariantCulture));
        }

        // -1000 se l'impostazione non c'è
        public static double CaricaImpostazioniDouble(string chiave)
        {
            string valore = CaricaImpostazioni(chiave);
            if (valore == "")
                return -1000;
            return ConvertToDouble(valore);
        }

        // I numeri del forecast hanno sempre il punto
        public static double ConvertToDouble(string valore)
        {
            return double.Parse(valore, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public static string getDeviceModello()
        {
            return DeviceInfo.Model;
        }

        public static string getDeviceMarca()
        {
            return DeviceInfo.Manufacturer;
        }

        public static int getTimeTotaleMinuti_int()
        {
            // Whole minutes since midnight on 1 January 2000, local time, truncated by the cast.
            return (int)(DateTime.Now - new DateTime(2000, 1, 1)).TotalMinutes;
        }

        // Immagine di sfondo della skin per la temperatura
        public static string getNomeImg(double temperatura)
        {
            // For example, skin 1 at 24.4 gives "sk1_base_18a27.png".
            return "sk" + Skin.IDSKIN + "_base_" + getFascia(temperatura) + ".png";
        }

        // Immagine in Termometro/img da sovrapporre alla foto
        public static string getNomeOverlayImg(double temperatura)
        {
            return "overlay_" + getFascia(temperatura) + ".png";
        }

        static string getFascia(double temperatura)
        {
            // Each band includes its top value. So 18 gives "0a18", 18.1 gives "18a27", 27 still
            // gives "18a27", and anything above 35, however high, gives "35a60".
            if (temperatura <= 18)
                return "0a18";
            else if (temperatura <= 27)
                return "18a27";
            else if (temperatura <= 35)
                return "27a35";
            else
                return "35a60";
        }

        public static string getDatiDebug()
        {
            return "Batteria: " + Temperatura.TemperaturaBatteria + " °C\n"
                + "Ambiente: " + Temperatura.getTemperaturaAmbiente(true) + "\n"
                + "Taratura: " + Temperatura.TemperaturaTaratura + "\n"
                + "GPS: " + DatiSensori.PosizioneCorrenteGps.latatiduine + ", " + DatiSensori.PosizioneCorrenteGps.longitudine + " (" + DatiSensori.PosizioneCorrenteGps.altitudine + " m)\n"
                + "Forecast: " + DatiForecast.Temperatura_Forecast + " °C, " + DatiForecast.Umidita_Forecast + "%, " + DatiForecast.Vento_Forecast + " m/s, " + DatiForecast.StatoMeteo_Forecast;
        }
    }
}
