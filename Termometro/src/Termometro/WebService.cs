/*
 * Fetches outside weather and a place name over one shared HttpClient with a 15-second timeout.
 * GetDatiForecast copies the first of each element in the met.no classic XML into DatiForecast as
 * raw strings, and sets isAggiornati only once all of them were read. getNomeCitta
 * reverse-geocodes through Nominatim. Both methods swallow any failure: the forecast flag becomes
 * false and the name becomes "".
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Termometro
{
    public static class WebService
    {
        // Indirizzi dei servizi: TERMOMETRO_METEO_URL e TERMOMETRO_CITTA_URL li sostituiscono
        static string urlMeteo = Environment.GetEnvironmentVariable("TERMOMETRO_METEO_URL") ?? "https://api.met.no/weatherapi/locationforecast/2.0/classic";
        static string urlCitta = Environment.GetEnvironmentVariable("TERMOMETRO_CITTA_URL") ?? "https://nominatim.openstreetmap.org/reverse";

        static HttpClient client = CreaClient();

        static HttpClient CreaClient()
        {
            var c = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
            // met.no chiede un User-Agent che identifichi l'app
            c.DefaultRequestHeaders.UserAgent.ParseAdd("RoomTemp/1.0 (it.lanbenix.roomtemp)");
            return c;
        }

        static string Posizione(double lat, double lon)
        {
            // Coordinates get at most four decimals, with an invariant dot and trailing zeros
            // dropped. For example, 41.89 stays "41.89" and 9.123456 becomes "9.1235".
            return "lat=" + lat.ToString("0.####", CultureInfo.InvariantCulture) + "&lon=" + lon.ToString("0.####", CultureInfo.InvariantCulture);
        }

        // Scarica il forecast (met.no locationforecast classic) dei primi orari
        public static async Task GetDatiForecast(double lat, double lon)
        {
            try
            {
                // A network error, a timeout, malformed XML, or a missing element that makes First
                // throw all end in the catch.
                var xml = XDocument.Parse(await client.GetStringAsync(urlMeteo + "?" + Posizione(lat, lon)));

                // A missing attribute does not throw; it stores null. Only the altitude falls back
                // to "".
                DatiForecast.Altitudine_Forecast = (string)xml.Descendants("location").First().Attribute("altitude") ?? "";
                DatiForecast.Temperatura_Forecast = (string)xml.Descendants("temperature").First().Attribute("value");
                DatiForecast.Vento_Forecast = (string)xml.Descendants("windSpeed").First().Attribute("mps");
                DatiForecast.Umidita_Forecast = (string)xml.Descendants("humidity").First().Attribute("value");
                DatiForecast.Pressione_Forecast = (string)xml.Descendants("pressure").First().Attribute("value");
                DatiForecast.PercNuvolosita_Forecast = (string)xml.Descendants("cloudiness").First().Attribute("percent");
                DatiForecast.StatoMeteo_Forecast = (string)xml.Descendants("symbol").First().Attribute("id");

                DatiForecast.isAggiornati = true;
            }
            catch (Exception ex)
            {
                DatiForecast.isAggiornati = false;
            }
        }

        // Nome della città (Nominatim reverse in xml)
        public static async Task<string> getNomeCitta(double lat, double lon)
        {
            try
            {
                // format=xml allows addressparts to be read, and zoom=10 asks for city-level
                // detail.
                var xml = XDocument.Parse(await client.GetStringAsync(urlCitta + "?format=xml&zoom=10&" + Posizione(lat, lon)));
                var indirizzo = xml.Descendants("addressparts").First();

                // Returns the first name present among city, town and village. A place tagged only
                // as a town returns that town, and if none is present the result is "".
                return (string)indirizzo.Element("city") ?? (string)indirizzo.Element("town") ?? (string)indirizzo.Element("village") ?? "";
            }
            catch (Exception ex)
            {
                return "";
            }
        }
    }
}
