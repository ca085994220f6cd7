/*
 * Estimates the ambient temperature from a battery temperature reading and formats it for display.
 * TemperaturaAmbiente subtracts an offset that depends on the reading's band and adds a stored
 * manual calibration. When the MainPage screen simulation is on, it returns the simulated Celsius
 * value instead. getTemperaturaAmbiente picks Celsius or Fahrenheit from a stored setting and
 * formats the result with or without one decimal.
 */
using Xamarin.Essentials;
using System;

namespace Termometro
{
    public static class Temperatura
    {
        /// <summary>
        /// Raw battery reading; every ambient value in this class is derived from it through
        /// getTemperaturaBatteriaNormalizzataAmbiente.
        /// </summary>
        public static double TemperaturaBatteria; // dal Battery temp

        public static double TemperaturaAmbiente
        {
            get
            {
                if (MainPage.isSimulazionePerScreen)
                {
                    return MainPage.SimulazionetemperaturaC;
                }

                // Each read reloads the calibration from settings and overwrites the field, so the
                // stored setting always wins over the field's initial -1000.
                TemperaturaTaratura = Uty.CaricaImpostazioniDouble("TaraturaManual");

                if (TemperaturaTaratura != -1000)
                {                    
                    return getTemperaturaBatteriaNormalizzataAmbiente() + TemperaturaTaratura;

                }
                else
                {
                    return getTemperaturaBatteriaNormalizzataAmbiente();
                }

            }
            // Stores the calibration as the difference from the corrected reading: a battery
            // reading of 28 corrects to 22, so setting 24 stores 2, and later reads return 22 + 2
            // = 24 while the reading is unchanged.
            set => Uty.SalvaImpostazioniDouble("TaraturaManual", value - getTemperaturaBatteriaNormalizzataAmbiente());
        }   // in gradi, segnale dalla batteria normalizzato sulla curva da me determinata.

        
        static double getTemperaturaBatteriaNormalizzataAmbiente()
        {

            // The offset grows by one degree per five-degree band: 12 gives 9, 27 gives 21 and 50
            // gives 40. The final else runs only when no comparison holds, as with NaN, and then
            // the result stays NaN.
            if (TemperaturaBatteria <= 10)
                return TemperaturaBatteria - 2;
            else if (TemperaturaBatteria > 10 && TemperaturaBatteria <= 15)
                return TemperaturaBatteria - 3;
            else if (TemperaturaBatteria > 15 && TemperaturaBatteria <= 20)
                return TemperaturaBatteria - 4;
            else if (TemperaturaBatteria > 20 && TemperaturaBatteria <= 25)
                return TemperaturaBatteria - 5;
            else if (TemperaturaBatteria > 25 && TemperaturaBatteria <= 30)
                return TemperaturaBatteria - 6;
            else if (TemperaturaBatteria > 30 && TemperaturaBatteria <= 35)
                return TemperaturaBatteria - 7;
            else if (TemperaturaBatteria > 35 && TemperaturaBatteria <= 40)
                return TemperaturaBatteria - 8;
            else if (TemperaturaBatteria > 40 && TemperaturaBatteria <= 45)
                return TemperaturaBatteria - 9;
            else if (TemperaturaBatteria > 45)
                return TemperaturaBatteria - 10;
            else
                return TemperaturaBatteria - 6;

        }


        static string getTemperaturaAmbienteC(bool widthdecimal)
        {
            double _TemperaturaAmbiente = TemperaturaAmbiente;
            if (MainPage.isSimulazionePerScreen)
            {
                _TemperaturaAmbiente = MainPage.SimulazionetemperaturaC;
            }

            if (widthdecimal)
            {
                // "0.0" rounds to one decimal, so 21.46 becomes "21.5 °C", while "0" gives "21
                // °C".
                return string.Format("{0:0.0} °C", _TemperaturaAmbiente);
            }
            else
            {
                return string.Format("{0:0} °C", _TemperaturaAmbiente);
            }
        }

        static string getTemperaturaAmbienteF(bool widthdecimal)
        {
            double _TemperaturaAmbiente = TemperaturaAmbiente;
            if (MainPage.isSimulazionePerScreen)
            {
                _TemperaturaAmbiente = MainPage.SimulazionetemperaturaC;
            }

            // Converts Celsius to Fahrenheit, so 20 becomes 68.
            _TemperaturaAmbiente = (_TemperaturaAmbiente * 9 / 5) + 32;



            if (widthdecimal)
            {
                return string.Format("{0:0.0} °F", _TemperaturaAmbiente);
            }
            else
            {
                return string.Format("{0:0} °F", _TemperaturaAmbiente);
            }
        }

        
        // -1000 per disattivare la taratura
        public static double TemperaturaTaratura = -1000;

        public static double TemperaturaTaratura_server = 0; // in gradi

        public static double TemperaturaTaratura_server_accuratezza = 0; // in gradi

        public static double TemperaturaCongelata = 0; // in gradi
        public static DateTime TempoCongelato;

        public static string getTemperaturaAmbiente(bool withDecimal)
        {
            // Fahrenheit is used only when the stored value is exactly "OK"; any other value gives
            // Celsius.
            if (Uty.CaricaImpostazioni("isGrafiF") == "OK")
            {
                return getTemperaturaAmbienteF(withDecimal);
            }
            else
            {
                return getTemperaturaAmbienteC(withDecimal);
            }
        }

        private static bool isCorreggiCurva  = true;
    }
}
