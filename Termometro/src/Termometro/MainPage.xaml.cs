/*
 * Drives a Xamarin.Forms page that shows one of six skins, starts GPS, refreshes its labels every
 * second and opens settings or a camera page on tap. Most app-wide state sits in public static
 * fields on MainPage and Skin, so other pages read and write it directly. ShotPhoto takes a camera
 * capture, turns it upright, crops a square from the middle and hands the bitmap over through the
 * static Foto fields before closing itself. Skin stores both the current and the previous skin ID,
 * so a caller can detect a skin change exactly once.
 */
using System;
using System.ComponentModel;
using System.IO;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Termometro {


    //******  INIZIO PAGINA PRINCIPALE
    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage {

        public static string urlAppAndroid = @"https://play.google.com/store/apps/details?id=it.lanbenix.roomtemp";

        public static bool isNotViewBanner = false;
        public static bool isBannerTest = false;

        //STATI PER GESTIRE LA PUBBLCITA

        public static bool isPermessiGpsGarantiti = false;
        public static bool isInterstizialeOpened = false;

        public static bool CaricaSuStart = false;

        public static double ScreenWidth = 0;
        public static double ScreenHeight = 0;
        public static double ScreenDensity = 0;
        public static bool isCalibrating = false;

        
        public static double temperat = -100;

        public static bool isSimulazionePerScreen = false;
        public static double SimulazionetemperaturaC = 20;

        public static int nRicaricaInterstizialeCambioPagina = 6;
        public static int nRicaricaInterstizialeCambioPagina_default = 6;
        

        public static bool isAppAttiva = true;
        
        public static bool isInterstizialeCambioPaginaPronto = false;

        // Interstiziale all'avvio: -1 nessuna inserzione da caricare
        int LoadInterstizialeSU = -1;
        int LoadInterstizialeSU_default = -1;

        bool isFirst = true;
        int secondi_animazioneAvvio = 2;
        int AvvisoGps = 0;
        int ContatoreForecast = 0;

        /// <summary>
        /// Wires two taps: one opens Impostazioni as a modal page and the other runs ScattaFoto. It
        /// then starts GPS on the main thread and starts a one-second refresh timer.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();

            var tocco = new TapGestureRecognizer();
            tocco.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PushModalAsync(new Impostazioni());
                });
            };
            ButtImpostazioni.GestureRecognizers.Add(tocco);

            // Reusing the variable is fine because the first recognizer is already attached to
            // ButtImpostazioni.
            tocco = new TapGestureRecognizer();
            tocco.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await ScattaFoto();
                });
            };
            ButtFoto.GestureRecognizers.Add(tocco);

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Gps.AvviaGPS();
            });

            // Device.StartTimer keeps repeating while the callback returns true, so AggiornaLabel
            // runs once a second for as long as the app is alive.
            Device.StartTimer(new TimeSpan(0, 0, 1), () =>
            {
                AggiornaLabel();
                return true;
            });
        }

        // Visualizzo solo la skin scelta
        void InizializzaSkin()
        {
            // Only the layout matching Skin.IDSKIN stays visible. An ID outside 1–6 leaves all six
            // hidden.
            SLSkin1.IsVisible = Skin.IDSKIN == 1;
            SLSkin2.IsVisible = Skin.IDSKIN == 2;
            SLSkin3.IsVisible = Skin.IDSKIN == 3;
            SLSkin4.IsVisible = Skin.IDSKIN == 4;
            SLSkin5.IsVisible = Skin.IDSKIN == 5;
            SLSkin6.IsVisible = Skin.IDSKIN == 6;
        }

        void CaricaInterstizialeSU()
        {
        }

        void VisualizzaInterstizialeStartUP()
        {
        }

    }

    //******  FINE PAGINA PRINCIPALE



    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShotPhoto : ContentPage
    {
        public ShotPhoto()
        {
            InitializeComponent();
            InizializzaEventi();
        }

        public void InizializzaEventi()
        {
            TapGestureRecognizer tapGestureRecognizer2 = new TapGestureRecognizer();

            tapGestureRecognizer2.Tapped += (s, e) => {

                xctCameraView.Shutter();
            };

            ScattaFoto.GestureRecognizers.Add(tapGestureRecognizer2);
        }

        /// <summary>
        /// Undoes the reported rotation and then crops a centered square as wide as the image. For
        /// a 3000×4000 upright image, altezzaBorde is 500, so the rows from 500 to 3500 give a
        /// 3000×3000 result. The subtraction is integer division, so an odd difference loses half a
        /// pixel.
        /// </summary>
        private async void xctCameraView_MediaCaptured(object sender, Xamarin.CommunityToolkit.UI.Views.MediaCapturedEventArgs e)
        {

            using var skimage = Rotate(-e.Rotation, new MemoryStream(e.ImageData));


            double altezzaBorde = (skimage.Height - skimage.Width)/ 2;
            SKRect originalRect = new SKRect(0, (float)altezzaBorde, skimage.Width, skimage.Width + (float)altezzaBorde);

            
            var newbmp = new SKBitmap((int)originalRect.Width, (int)originalRect.Height);

            var newbmp_originalRect = new SKRect(0, 0, originalRect.Width, originalRect.Height);


            using (SKCanvas canvas = new SKCanvas(newbmp))
            {
                canvas.DrawBitmap(
                    skimage,
                    originalRect,
                    newbmp_originalRect);
            }

            // The old bitmap is disposed before it is replaced. FotoPronta is set only after the
            // new image is stored, so a reader that checks the flag finds the new bitmap.
            Foto.immagine_foto?.Dispose();
            Foto.immagine_foto = newbmp;
            Foto.FotoPronta = true;

            await Navigation.PopModalAsync();
        }

        /// <summary>
        /// Decodes the stream, which SKManagedStream disposes because of the true argument. It then
        /// draws the image around the center of a new canvas turned by gradi degrees. The source
        /// bitmap is disposed, and the caller owns the returned one.
        /// </summary>
        public static SKBitmap Rotate(double gradi, Stream imgstream)
        {
            SKBitmap bitmap = null;


            using (SKManagedStream stream = new SKManagedStream(imgstream, true))
            {
                bitmap = SKBitmap.Decode(stream);
            }

            // Width and height swap unless the angle is a multiple of 180. For example, -90 % 180
            // is -90, so a 4000×3000 image becomes 3000×4000, while -180 keeps the original size.
            SKBitmap rotated = gradi % 180 == 0 ? new SKBitmap(bitmap.Width, bitmap.Height) : new SKBitmap(bitmap.Height, bitmap.Width);

            using (SKCanvas surface = new SKCanvas(rotated))
            {
                surface.Translate(rotated.Width / 2f, rotated.Height / 2f);
                surface.RotateDegrees((float)gradi);
                surface.DrawBitmap(bitmap, -bitmap.Width / 2f, -bitmap.Height / 2f);
            }
            bitmap.Dispose();

            return rotated;
        }

        private void xctCameraView_MediaCaptureFailed(object sender, string e)
        {

        }
    }



    /// <summary>
    /// Holds one position reading. Coordinates and accuracy start at 0 and the city name starts
    /// empty.
    /// </summary>
    public class PosizioneGps {
        public double latatiduine = 0;
        public double longitudine = 0;
        public double accuratezza = 0;
        public int altitudine = -10000;
        public string NomeCitta = "";

        public PosizioneGps() {
        }
    }


    public class Skin {

        public static int IDSKIN = 1;

        public static int IDSKIN_old = 1;

       

        /// <summary>
        /// Maps IDs 1 to 6 to their localized names and returns "N.A." for any other value.
        /// </summary>
        public static string getSkinName() {

            if (Skin.IDSKIN == 1) {
                return AppResources.SkinNome1;
            }
            else if (Skin.IDSKIN == 2) { 
                return AppResources.SkinNome2;
            }
            else if (Skin.IDSKIN == 3) {
                return AppResources.SkinNome3;
            }
            else if (Skin.IDSKIN == 4) {
                return AppResources.SkinNome4;
            }
            else if (Skin.IDSKIN == 5) {
                return AppResources.SkinNome5;
            }
            else if (Skin.IDSKIN == 6) {
                return AppResources.SkinNome6;
            }
            return "N.A.";
        }

        /// <summary>
        /// An ID of 0 is ignored and leaves both fields unchanged. Any other ID first saves the
        /// current skin as the old one. Setting the same ID again makes the two equal, so no change
        /// is reported.
        /// </summary>
        public static void setSkin(int ID) {
            if (ID ==0) {
                return;
            }
            else {
                IDSKIN_old = IDSKIN;
                IDSKIN = ID;
            }
        }

        /// <summary>
        /// Reports a change only once, because it copies IDSKIN into IDSKIN_old. Later calls return
        /// false until setSkin stores a different ID.
        /// </summary>
        public static bool isSkinChanged() {
            if (IDSKIN != IDSKIN_old) {
                IDSKIN_old = IDSKIN;
                return true;
            }
            return false;
        }

        
    }
}
