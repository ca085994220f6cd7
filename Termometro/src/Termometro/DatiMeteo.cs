/*
 * Turns the shared forecast fields into display strings and an image name. Each getter reads
 * DatiForecast only while DatiOpenWeather.isAggiornati is false and otherwise returns a
 * placeholder; the image choice also needs DatiForecast.isAggiornati. The temperature getters use
 * -1000 as a no-data sentinel, and the unit is read from the isGrafiF setting on every call.
 */
using System;

namespace Termometro
{
    public static class DatiMeteo
    {

        public static string NomeCitta = "";
        public static bool isNotteOra = false;


        public static double getTemperatura_double()
        {

            // -1000 stays when DatiOpenWeather.isAggiornati is true or the forecast temperature is
            // empty; getTemperatura tests for it by exact equality.
            double tempe = -1000;
            if (!DatiOpenWeather.isAggiornati && DatiForecast.Temperatura_Forecast != "")
            {
                tempe = Uty.ConvertToDouble(DatiForecast.Temperatura_Forecast);
            }
            return tempe;

        }

        public static string getTemperatura()
        {

            double tempe = getTemperatura_double();
            // Only the value "OK" selects Fahrenheit; any other value, including a missing one,
            // gives Celsius.
            if (Uty.CaricaImpostazioni("isGrafiF") == "OK")
            {
                //Fahrenheit
                if (tempe == -1000)
                    return "--";
                // Example: 20 gives 20 × 1.8 + 32 = 68.0. The no-data placeholder is "--" here but
                // "--.-" for Celsius.
                return string.Format("{0:0.0}", (tempe * 1.8f + 32));
            }
            else
            {
                //Celsius
                if (tempe == -1000)
                    return "--.-";
                // The format uses the current culture's decimal separator.
                return string.Format("{0:0.0}", tempe);
            }

        }

        public static string getTemperaturaLabelCelsius()
        {
            if (Uty.CaricaImpostazioni("isGrafiF") == "OK")
            {
                return "°F";
            }
            else {
                return "°C";
            }

        }

        public static string getUmidita()
        {
            
            if (!DatiOpenWeather.isAggiornati)
            {
                string Umidita = DatiForecast.Umidita_Forecast;
                // Splitting on '.' drops the decimals: "65.0" becomes "65%". A value with no dot
                // or with several dots is kept whole, and an empty value gives just "%".
                string[] split = DatiForecast.Umidita_Forecast.Split(new Char[] { '.' });
                if (split.Length == 2)
                {
                    Umidita = split[0];
                }
                return Umidita + "%";
            }
            return "--%";
        }

        public static string getVento()
        {
            if (!DatiOpenWeather.isAggiornati)
            {
                
                // The wind value is returned exactly as stored, with no unit added.
                return DatiForecast.Vento_Forecast;
            }
            return "--";
        }



        //ritorna il nome dell'immagine del meteo
        public static string getMeteoStringImg()
        {

            if (!DatiOpenWeather.isAggiornati && DatiForecast.isAggiornati)
            {
                var isNotte = isNotteOra;
                // "Sun" and "Cloud" must match exactly, while the other states match by substring
                // in this order, so "Thunder Rain" shows storms. Any unmatched state gives the
                // variable image by day or night.
                if (DatiForecast.StatoMeteo_Forecast.Equals("Sun") && !isNotte)
                {
                    return "meteo_sole.png";
                }
                else if (DatiForecast.StatoMeteo_Forecast.Equals("Sun") && isNotte)
                {
                    return "meteo_sereno_notte.png";
                }
                else if (DatiForecast.StatoMeteo_Forecast.Equals("Cloud"))
                {
                    return "meteo_nuvoloso.png";
                }
                else if (DatiForecast.StatoMeteo_Forecast.Contains("Thunder"))
                {
                    return "meteo_temporali.png";
                }
                else if (DatiForecast.StatoMeteo_Forecast.Contains("Rain") || DatiForecast.StatoMeteo_Forecast.Contains("Drizzle"))
                {
                    return "meteo_pioggia.png";
                }
                else if (DatiForecast.StatoMeteo_Forecast.Contains("Snow"))
                {
                    return "meteo_neve.png";
                }
                else if (DatiForecast.StatoMeteo_Forecast.Contains("Fog"))
                {
                    return "meteo_nebbia.png";
                }
                else if (isNotte)
                {
                    return "meteo_variabile.png";
                }
                else
                {
                    return "meteo_variabile.png";

                }
            } else
            {
                return "meteo_variabile.png";
            }
        }

    }
}
