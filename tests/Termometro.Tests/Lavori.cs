/*
 * Each test fills Telefono.Stato with what the phone reports, such as language, battery, location,
 * brand, model and camera file. It then passes text steps to Usa: swipe, tap, pick or slide on a
 * StyleId, set, back, or wait in seconds. It checks the screens that Schermate splits out, or only
 * the last one through Ultima. A second Usa on the same Telefono works as a restart that keeps the
 * saved preferences.
 */
using System;
using System.IO;
using System.Linq;
using SkiaSharp;
using Xunit;

namespace Termometro.Tests
{
    // One test a job of the app, started through MainActivity on the phone stand-in
    public class PrimoAvvio
    {
        [Fact]
        public void IlTutorialNellaLinguaDelTelefonoPoiLaPaginaPrincipale()
        {
            var t = new Telefono();
            t.Stato["LANG"] = t.Stato["LC_ALL"] = "it_IT.UTF-8";
            // The asserts read s[0] as the first screen and s[k] as the screen after step k. The
            // location request from RequestGPS shows after both the first and the second step.
            var s = Telefono.Schermate(t.Usa("swipe 4", "tap ConcediPermessi", "swipe 5"));

            Assert.StartsWith("Tutorial page 0", s[0]);
            Assert.Contains("Step1_desc: \"Room Temp stima la temperatura della stanza", s[0]);
            Assert.Contains("android: request permissions android.permission.ACCESS_FINE_LOCATION,android.permission.ACCESS_COARSE_LOCATION", s[1]);
            Assert.Contains("android: request permissions", s[2]);
            Assert.StartsWith("MainPage", s[3]);
            // A second start must skip the tutorial. App opens the main page only when
            // isTutorialVisto reads OK, so going through the tutorial must have saved it.
            Assert.StartsWith("MainPage", Telefono.Schermate(t.Usa())[0]);
        }
    }

    public class TemperaturaAmbiente
    {
        [Fact]
        public void DallaBatteriaOgniSecondoConLoSfondoDellaSkin()
        {
            var t = new Telefono();
            t.Stato["PHONE_BATTERY"] = "31.4";
            // s[2] and s[4] follow the two waits, and the battery value changes between them. The
            // label must follow the change within about a second.
            var s = Telefono.Schermate(t.Usa("swipe 5", "wait 1.5", "set PHONE_BATTERY 42", "wait 1.2"));

            // 24.4 is above 18 and at most 27, so getFascia picks 18a27. 33.0 falls in the 27a35
            // band. Both use skin 1.
            Assert.Contains("LabTemperatura: \"24.4 °C\"", s[2]);
            Assert.Contains("Base: sk1_base_18a27.png", s[2]);
            Assert.Contains("LabTemperatura: \"33.0 °C\"", s[4]);
            Assert.Contains("Base: sk1_base_27a35.png", s[4]);
        }

        [Fact]
        public void ImpostarlaSalvaLaTaraturaCheLaDa()
        {
            // Runs on Temperatura directly, with no Telefono, after PHONE_DATA is given a new
            // empty temporary folder. With the battery at 31.4, setting the room temperature to 21
            // must read back as 21 to six decimals.
            Environment.SetEnvironmentVariable("PHONE_DATA", Directory.CreateTempSubdirectory("telefono").FullName);
            Temperatura.TemperaturaBatteria = 31.4;
            Temperatura.TemperaturaAmbiente = 21;

            Assert.Equal(21, Temperatura.TemperaturaAmbiente, 6);
        }
    }

    public class MeteoEsterno
    {
        [Fact]
        public void IlForecastEIlNomeDelLuogoPiuVicino()
        {
            var t = new Telefono();
            t.Stato["PHONE_LOCATION"] = "41.89,12.49,30";
            // Telefono.Skin2 is given among the steps. The SK2 labels then split the forecast
            // temperature, 17.8, into "17" and ".8". The four-second wait leaves time for both web
            // requests.
            var fine = Telefono.Ultima(t.Usa("swipe 5", Telefono.Skin2, "wait 4"));

            Assert.Contains("LabTemperaturaSK2OutInt: \"17\"", fine);
            Assert.Contains("LabTemperaturaSK2OutDecimal: \".8\"", fine);
            Assert.Contains("LabTemperaturaSK2OutFormat: \"°C\"", fine);
            Assert.Contains("IcoMeteo: meteo_sole.png", fine);
            // The place name for 41.89,12.49 comes from getNomeCitta, which takes it from city,
            // town or village.
            Assert.Contains("LaNomeCitta: \"Roma\"", fine);
            Assert.Contains("LabUmidita: \"60%\"", fine);
            Assert.Contains("LabVento: \"2.4\"", fine);
        }
    }

    public class Skins
    {
        [Fact]
        public void LaSkinSceltaRestaDopoIlRiavvio()
        {
            var t = new Telefono();
            // s[3] is the skin list with skin 1 selected, and s[4] follows the choice of skin 3.
            // s[7] is the main page after two backs and a wait.
            var s = Telefono.Schermate(t.Usa("swipe 5", "tap ButtImpostazioni", "tap ButtCambiaSkin", "tap Skin3", "back", "back", "wait 1.2"));

            Assert.Contains("Skin_Sel1: puntino_selected.png", s[3]);
            Assert.Contains("Skin_Sel3: puntino_selected.png", s[4]);
            Assert.Contains("Skin_Sel1: puntino_unselected.png", s[4]);
            Assert.Contains("LabTemperaturaSK3Int", s[7]);
            Assert.DoesNotContain("SLSkin1", s[7]);

            // Skin 3 survives a restart because App reads the saved Skin and calls Skin.setSkin
            // before the main page is built. The settings page then names it Digital.
            var riavvio = Telefono.Schermate(t.Usa("wait 1.2", "tap ButtImpostazioni"));
            Assert.Contains("SLSkin3", riavvio[1]);
            Assert.Contains("Lab_skin_sel: \"Digital\"", riavvio[2]);
        }
    }

    public class UnitaDiMisura
    {
        [Fact]
        public void IFahrenheitOvunqueEDopoIlRiavvio()
        {
            var t = new Telefono();
            t.Stato["PHONE_BATTERY"] = "31.4";
            // The unit is switched on the settings page. After that, the calibration page (s[5])
            // and then the main page after two backs (s[8]) must both show Fahrenheit.
            var s = Telefono.Schermate(t.Usa("swipe 5", "wait 1.2", "tap ButtImpostazioni", "pick Picker_Unit 1", "tap ButtCalibrazione", "back", "back", "wait 1.2"));

            // 24.4 × 9/5 + 32 = 75.92, shown to one decimal as 75.9 °F.
            Assert.Contains("Lab_ValCal: \"75.9 °F\"", s[5]);
            Assert.Contains("LabTemperatura: \"75.9 °F\"", s[8]);
            Assert.Contains("Picker_Unit: °F", Telefono.Ultima(t.Usa("tap ButtImpostazioni")));
        }
    }

    public class Lingua
    {
        [Fact]
        public void ITestiCambianoSubitoERestano()
        {
            var t = new Telefono();
            // Index 2 of PicketLanguage is Japanese. s[2] is still English before the pick, and
            // s[3] must change with no restart.
            var s = Telefono.Schermate(t.Usa("swipe 5", "tap ButtImpostazioni", "pick PicketLanguage 2"));

            Assert.Contains("LabImpostazioni: \"Settings\"", s[2]);
            Assert.Contains("LabImpostazioni: \"設定\"", s[3]);
            Assert.Contains("Lab_Vota: \"アプリを評価\"", s[3]);

            // The text stays Japanese after a restart, because App restores the saved Lingua into
            // CurrentUICulture.
            var riavvio = Telefono.Ultima(t.Usa("tap ButtImpostazioni"));
            Assert.Contains("LabImpostazioni: \"設定\"", riavvio);
            Assert.Contains("PicketLanguage: 日本の", riavvio);
        }
    }

    public class Calibrazione
    {
        [Fact]
        public void LoSliderSpostaLaTemperaturaEResetLaRiporta()
        {
            var t = new Telefono();
            t.Stato["PHONE_BATTERY"] = "31.4";
            t.Stato["PHONE_BRAND"] = "samsung";
            t.Stato["PHONE_MODEL"] = "SM-S918B";
            // Screens by step: calibration page s[4], slider at 70 s[5], main page s[8],
            // calibration again s[10], reset s[11]. Then come two taps on the info icon, seven
            // taps on the skin icon (s[14] to s[20]), and a final wait (s[21]).
            var s = Telefono.Schermate(t.Usa("swipe 5", "wait 1.2", "tap ButtImpostazioni", "tap ButtCalibrazione", "slide SliderTaratura 70",
                "back", "back", "wait 1.2", "tap ButtImpostazioni", "tap ButtCalibrazione", "tap Lab_Reset",
                "tap Img_IcoInfo", "tap Img_IcoInfo", "tap Img_ico_skin", "tap Img_ico_skin", "tap Img_ico_skin", "tap Img_ico_skin",
                "tap Img_ico_skin", "tap Img_ico_skin", "tap Img_ico_skin", "wait 5.2"));

            // Brand and model reach the page from PHONE_BRAND and PHONE_MODEL through
            // getDeviceMarca and getDeviceModello. This pair must be listed as a high-quality
            // sensor.
            Assert.Contains("Lab_Marca: \"samsung\"", s[4]);
            Assert.Contains("Lab_Modello: \"SM-S918B\"", s[4]);
            Assert.Contains("Img_IcoStatus: quality_100.png", s[4]);
            Assert.Contains("Lab_PresenteNelDB: \"High quality sensor\"", s[4]);
            Assert.Contains("Lab_ValCal: \"24.4 °C\"", s[4]);
            // Moving the slider to 70 turns 24.4 into 26.4, and the main page keeps it. Lab_Reset
            // puts the slider back to 50 and the value back to 24.4.
            Assert.Contains("Lab_ValCal: \"26.4 °C\"", s[5]);
            Assert.Contains("LabTemperatura: \"26.4 °C\"", s[8]);
            Assert.Contains("SliderTaratura: 70", s[10]);
            Assert.Contains("SliderTaratura: 50", s[11]);
            Assert.Contains("Lab_ValCal: \"24.4 °C\"", s[11]);
            // After the seventh tap the debug label is still missing. It must appear after the
            // wait, with getDatiDebug's text starting from the battery.
            Assert.DoesNotContain("LabDebug", s[20]);
            Assert.Contains("LabDebug: \"Batteria: 31.4 °C", s[21]);
        }
    }

    public class Informazioni
    {
        [Fact]
        public void IlDisclaimerConVersioneEAnnoEIlLogoCambiaIlBanner()
        {
            var t = new Telefono();
            // Four taps on the logo in one run leave isBloccoBanner50 unsaved. Five taps in a new
            // run save it as OK in the preferences XML.
            var s = Telefono.Schermate(t.Usa("swipe 5", "tap ButtImpostazioni", "tap ButtInformazioni", "tap LogoApp", "tap LogoApp", "tap LogoApp", "tap LogoApp"));

            // The disclaimer must carry version 3.0 and the current year.
            Assert.Contains("NomeApp_desc: \"Room Temp 3.0\\n", s[3]);
            Assert.Contains("© " + DateTime.Now.Year + "\"", s[3]);
            Assert.DoesNotContain("isBloccoBanner50", t.Preferenze);
            t.Usa("swipe 5", "tap ButtImpostazioni", "tap ButtInformazioni", "tap LogoApp", "tap LogoApp", "tap LogoApp", "tap LogoApp", "tap LogoApp");
            Assert.Contains("<string name=\"isBloccoBanner50\">OK</string>", t.Preferenze);
        }
    }

    public class VersioneENegozio
    {
        [Fact]
        public void LaVersioneDelManifestEIlNegozio()
        {
            var s = Telefono.Schermate(new Telefono().Usa("swipe 5", "tap ButtImpostazioni", "tap Lab_Vota", "tap Aggiornamento"));

            // Version 3.0 and build 30 reach the page through IAppVersion. Lab_Vota opens the Play
            // Store page with a VIEW intent.
            Assert.Contains("Lab_version: \"Ver. 3.0\"", s[2]);
            Assert.Contains("Lab_build: \" (build 30) \"", s[2]);
            Assert.Contains("android: start action=android.intent.action.VIEW data=https://play.google.com/store/apps/details?id=it.lanbenix.roomtemp", s[3]);
            Assert.Contains("android: start action=android.intent.action.VIEW", s[4]);
        }
    }

    public class Foto
    {
        // A landscape picture, blue on the left and red on the right, as the camera sees it: lying on its side by 90 degrees
        public static Telefono ConFotocamera()
        {
            var t = new Telefono();
            var file = Path.Combine(t.Dati, "camera.png");
            using (var bmp = new SKBitmap(64, 48))
            {
                bmp.Erase(SKColors.Red);
                // Columns 0 to 31 of the 64×48 image become blue, and columns 32 to 63 stay red.
                bmp.Erase(SKColors.Blue, new SKRectI(0, 0, 32, 48));
                File.WriteAllBytes(file, bmp.Encode(SKEncodedImageFormat.Png, 100).ToArray());
            }
            t.Stato["PHONE_CAMERA"] = file;
            t.Stato["PHONE_LOCATION"] = "45.46,9.19";
            return t;
        }

        [Fact]
        public void LoScattoApreLaPaginaDellaFoto()
        {
            // s[2] is the camera page after ButtFoto. s[4], after the shot and a wait, is the Foto
            // page with its canvasView.
            var s = Telefono.Schermate(ConFotocamera().Usa("swipe 5", "tap ButtFoto", "tap ScattaFoto", "wait 1.2"));

            Assert.StartsWith("ShotPhoto", s[2]);
            Assert.StartsWith("Foto", s[4]);
            Assert.Contains("canvasView", s[4]);
        }

        [Fact]
        public void LaCondivisioneSalvaLaFotoDisegnataEApreLaScelta()
        {
            var t = ConFotocamera();
            // The first wait gives the weather and place name time to arrive before the shot.
            var fine = Telefono.Ultima(t.Usa("swipe 5", "wait 4", "tap ButtFoto", "tap ScattaFoto", "wait 1.2", "tap ButtShare"));

            // Exactly one file must be saved, under the app's Pictures folder inside the phone's
            // data folder, with a name ending in RoomTemp.jpg.
            var salvata = Directory.GetFiles(Path.Combine(t.Dati, "Android/data/it.lanbenix.roomtemp/files/Pictures")).Single();
            Assert.EndsWith("RoomTemp.jpg", salvata);
            Assert.Contains("android: broadcast action=android.intent.action.MEDIA_SCANNER_SCAN_FILE data=file://" + salvata, fine);
            Assert.Contains("android: start action=android.intent.action.CHOOSER extras={android.intent.extra.INTENT=[action=android.intent.action.SEND type=image/*", fine);
            Assert.Contains("android.intent.extra.STREAM=content://it.lanbenix.roomtemp.fileprovider/immagini/" + Path.GetFileName(salvata), fine);

            using var foto = SKBitmap.Decode(salvata);
            // At 1080 pixels wide, column 540 is the middle, and rows 300 and 800 lie in the upper
            // and lower parts.
            Assert.Equal(1080, foto.Width);
            // turned back upright: the right half on top
            Assert.Equal(SKColors.Red, foto.GetPixel(540, 300));
            Assert.Equal(SKColors.Blue, foto.GetPixel(540, 800));
            // the place's name at the bottom left, the temperature at the bottom right, in white
            Assert.Contains(Enumerable.Range(0, 300).Select(x => foto.GetPixel(x, 1020)), c => c == SKColors.White);
            // Row 1020 is near the bottom, and columns 0 to 299 and 780 to 1079 cover the two
            // corners. Each corner needs at least one white pixel.
            Assert.Contains(Enumerable.Range(780, 300).Select(x => foto.GetPixel(x, 1020)), c => c == SKColors.White);
        }
    }

    public class CryptoTesti
    {
        [Fact]
        public void CifraEDecifraConLaStessaPassword()
        {
            // Encrypting must change the text, and decrypting with the same password must give it
            // back exactly.
            var cifrato = Crypto.Encrypt("Room Temp 21,5 °C", "segreto");

            Assert.NotEqual("Room Temp 21,5 °C", cifrato);
            Assert.Equal("Room Temp 21,5 °C", Crypto.Decrypt(cifrato, "segreto"));
        }
    }
}
