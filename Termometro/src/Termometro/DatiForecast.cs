/*
 * Holds the latest forecast values as global strings, all empty by default, plus a flag marking
 * them current; DatiMeteo reads them to build display text.
 */
namespace Termometro
{
    public static class DatiForecast
    {

        public static bool isAggiornati = false;
        public static string Altitudine_Forecast = "";
        public static string Temperatura_Forecast = "";
        public static string Vento_Forecast = "";
        public static string Umidita_Forecast = "";
        public static string Pressione_Forecast = "";
        public static string PercNuvolosita_Forecast = "";
        public static string StatoMeteo_Forecast = "";


    }
}
