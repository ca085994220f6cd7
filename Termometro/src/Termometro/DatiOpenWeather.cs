/*
 * Holds one process-wide flag that stays false until some code sets it.
 */
namespace Termometro
{
    public static class DatiOpenWeather
    {
        public static bool isAggiornati = false;
    }
}
