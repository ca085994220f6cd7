using System.Linq;
using Xunit;

namespace Termometro.Tests
{
    // The rules and error paths the jobs rest on
    public class CurvaDellaTemperatura
    {
        [Fact]
        public void OgniGradinoDellaCurvaSenzaTaratura()
        {
            // Each pair is a battery reading to set and the temperature label expected for it,
            // from 10 up to 45.5.
            var gradini = new[] { ("10", "8.0"), ("10.5", "7.5"), ("15", "12.0"), ("20", "16.0"), ("25", "20.0"), ("30", "24.0"), ("35", "28.0"), ("40", "32.0"), ("45", "36.0"), ("45.5", "35.5") };
            // After the opening swipe, each step sets the reading and then waits 1.1 seconds.
            var s = Telefono.Schermate(new Telefono().Usa(new[] { "swipe 5" }.Concat(gradini.SelectMany(g => new[] { "set PHONE_BATTERY " + g.Item1, "wait 1.1" })).ToArray()));

            // Every second screen is read, starting at index 3, so step i is checked at s[3 + 2 *
            // i]; the last step is at s[21].
            for (int i = 0; i < gradini.Length; i++)
                Assert.Contains("LabTemperatura: \"" + gradini[i].Item2 + " °C\"", s[3 + 2 * i]);
        }
    }

    public class QualitaDelSensore
    {
        [Fact]
        public void ILivelliDallaMarcaEIlDebugSoloConLaSequenzaGiusta()
        {
            var t = new Telefono();
            t.Stato["PHONE_BRAND"] = "samsung";
            // Each brand gets the same three steps: set the brand, open calibration, then go back.
            // This puts the brand screens at 3, 6, 9 and 12. The info and skin icon taps at the
            // end then run before the final wait.
            var s = Telefono.Schermate(t.Usa("swipe 5", "tap ButtImpostazioni", "tap ButtCalibrazione",
                "back", "set PHONE_BRAND xiaomi", "tap ButtCalibrazione",
                "back", "set PHONE_BRAND sharp", "tap ButtCalibrazione", "back", "set PHONE_BRAND acme", "tap ButtCalibrazione",
                "tap Img_IcoInfo", "tap Img_IcoInfo", "tap Img_IcoInfo", "tap Img_ico_skin", "tap Img_ico_skin", "tap Img_ico_skin",
                "tap Img_ico_skin", "tap Img_ico_skin", "tap Img_ico_skin", "tap Img_ico_skin", "wait 5.2"));

            Assert.Contains("Img_IcoStatus: quality_50.png", s[3]);
            Assert.Contains("Lab_PresenteNelDB: \"Good quality sensor\"", s[3]);
            Assert.Contains("Img_IcoStatus: quality_30.png", s[6]);
            Assert.Contains("Lab_PresenteNelDB: \"Low quality sensor\"", s[6]);
            // The brand sharp is expected to get the same low level as xiaomi.
            Assert.Contains("Img_IcoStatus: quality_30.png", s[9]);
            Assert.Contains("Img_IcoStatus: quality_0.png", s[12]);
            Assert.Contains("Lab_PresenteNelDB: \"Sensor not calibrated\"", s[12]);
            // After those three info taps and seven skin taps, the last screen must show no debug
            // label.
            Assert.DoesNotContain("LabDebug", s.Last());
        }
    }

    public class Skin
    {
        [Fact]
        public void ZeroNonCambiaLaSkinEIlCambioSiVedeUnaVolta()
        {
            // Setting skin 3 raises the change flag once; the first read returns true and consumes
            // it.
            Termometro.Skin.setSkin(3);
            Assert.True(Termometro.Skin.isSkinChanged());
            Assert.False(Termometro.Skin.isSkinChanged());

            // Zero is ignored, so the ID stays 3 and no new change is reported.
            Termometro.Skin.setSkin(0);
            Assert.Equal(3, Termometro.Skin.IDSKIN);
            Assert.False(Termometro.Skin.isSkinChanged());
        }
    }

    public class GpsSpento
    {
        [Fact]
        public void LaSkin2AvvisaConIlPermessoSiApreLeImpostazioniERiprova()
        {
            // Skin2 is a single string of five lines. The "yes" reply to the GPS alert opens the
            // app settings, and the location is only given after that, before the 16-second wait.
            var s = Telefono.Schermate(new Telefono().Usa("swipe 4", "swipe 5", Telefono.Skin2, "wait 1.5", "yes", "wait 1.1", "set PHONE_LOCATION 41.89,12.49", "wait 16"));

            Assert.Contains("alert: GPS off | Turn on the location", s[8]);
            Assert.Contains("android: start action=android.settings.APPLICATION_DETAILS_SETTINGS data=package:it.lanbenix.roomtemp", s[9]);
            Assert.DoesNotContain("alert:", s[9]);
            Assert.Contains("android: request permissions", s[10]);
            // the GPS is tried again, and its position brings the forecast
            Assert.Contains("LaNomeCitta: \"Roma\"", s[12]);
            Assert.DoesNotContain("alert:", s[12]);
        }

        [Fact]
        public void SenzaIlPermessoNessunAvviso()
        {
            var t = new Telefono();
            t.Stato["PHONE_PERMISSION"] = "denied";
            var s = Telefono.Schermate(t.Usa("swipe 4", "swipe 5", Telefono.Skin2, "wait 1.5"));

            Assert.Contains("-> denied", s[1]);
            Assert.DoesNotContain("alert:", s[8]);
            Assert.Contains("LaNomeCitta: \"\"", s[8]);
        }
    }

    public class ServizioMeteo
    {
        [Fact]
        public async System.Threading.Tasks.Task GiuMostraTrattiniERiprovaQuandoTorna()
        {
            // No server listens on this port yet, so the first forecast request fails.
            var porta = Telefono.PortaLibera();
            var t = new Telefono(porta);
            t.Stato["PHONE_LOCATION"] = "59.91,10.75";
            var uscita = "";
            // The phone runs on a background task so the server can be started while it is
            // waiting.
            var telefono = System.Threading.Tasks.Task.Run(() => uscita = t.Usa("swipe 5", Telefono.Skin2, "wait 2", "wait 13"));
            // The server starts 7 seconds in, after the first attempt (2 s wait) and before the
            // 13-second wait ends. The phone is awaited inside the using block so the server stays
            // up until the phone exits.
            await System.Threading.Tasks.Task.Delay(7000);
            using (new Meteo.Server(porta))
                await telefono;
            var s = Telefono.Schermate(uscita);

            Assert.Contains("LabTemperaturaSK2OutInt: \"--\"", s[7]);
            Assert.Contains("LabTemperaturaSK2OutInt: \"-3\"", s[8]);
            Assert.Contains("IcoMeteo: meteo_neve.png", s[8]);
            Assert.Contains("LaNomeCitta: \"Oslo\"", s[8]);
        }

        [Fact]
        public void InFahrenheitSenzaForecastNessunNumero()
        {
            // This port has no server behind it, so no forecast ever arrives.
            var t = new Telefono(Telefono.PortaLibera());
            t.Stato["PHONE_LOCATION"] = "59.91,10.75";
            // Picker index 1 selects Fahrenheit.
            var fine = Telefono.Ultima(t.Usa("swipe 5", "tap ButtImpostazioni", "pick Picker_Unit 1", "tap ButtCambiaSkin", "tap Skin2", "back", "back", "wait 2"));

            Assert.Contains("LabTemperaturaSK2OutFormat: \"°F\"", fine);
            // The label appears with no value at all, not even "--".
            Assert.Contains("  LabTemperaturaSK2OutInt\n", fine);
        }

        /// <summary>
        /// Each position is answered by the shared server with the weather that gives this icon.
        /// </summary>
        [Theory]
        [InlineData("45.07,7.68", "meteo_nebbia.png")]
        [InlineData("40.85,14.27", "meteo_pioggia.png")]
        [InlineData("51.5,-0.12", "meteo_nuvoloso.png")]
        [InlineData("45.46,9.19", "meteo_variabile.png")]
        public void LIconaDelTempo(string posizione, string icona)
        {
            var t = new Telefono();
            t.Stato["PHONE_LOCATION"] = posizione;
            Assert.Contains("IcoMeteo: " + icona, Telefono.Ultima(t.Usa("swipe 5", "wait 4")));
        }
    }

    public class FotocameraSenzaImmagine
    {
        [Fact]
        public void LoScattoFallisceENienteSiRompe()
        {
            // PHONE_CAMERA stays empty, so the shot has no image.
            var s = Telefono.Schermate(new Telefono().Usa("swipe 5", "tap ButtFoto", "tap ScattaFoto", "wait 1.2", "back", "wait 1.1"));

            // The screens right after the shot and after the wait are still the photo page. Going
            // back then reaches the main page at s[6].
            Assert.StartsWith("ShotPhoto", s[3]);
            Assert.StartsWith("ShotPhoto", s[4]);
            Assert.StartsWith("MainPage", s[6]);
        }
    }

    public class CryptoVuoto
    {
        [Fact]
        public void UnTestoVuotoDaVuoto()
        {
            // An empty text stays empty in both directions for any key.
            Assert.Equal("", Crypto.Encrypt("", "segreto"));
            Assert.Equal("", Crypto.Decrypt("", "segreto"));
        }
    }
}
