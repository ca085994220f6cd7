/*
 * Shared GPS state. isSensoreGpsAble is -1 until set, 1 after a fix and 0 after an error.
 */
namespace Termometro
{
    public static class DatiSensori
    {
        public static PosizioneGps PosizioneCorrenteGps = new PosizioneGps();
        public static PosizioneGps PosizioneCorrenteManuale = new PosizioneGps();

        public static int isSensoreGpsAble = -1;
        public static bool isSensoreGpsDisabilitato = false;
        public static bool isDatiGpsAggiornati = false;

    }
}
