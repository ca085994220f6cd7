/*
 * Shows a square photo with a sky overlay, the city name and the temperature drawn on it, and
 * shares the result as a PNG. The constructor keeps the incoming stream in static imgstream only
 * when no decoded photo is cached yet. The first paint decodes it into static immagine_foto, which
 * later pages reuse. Each paint draws the photo, an overlay chosen from the ambient temperature,
 * then the text, and encodes a snapshot into pngImage. The share button reads that snapshot, so a
 * paint must run before sharing.
 */
using System;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using Xamarin.Essentials;
using System.IO;
using System.Reflection;

namespace Termometro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Foto : ContentPage
    {
        public static System.IO.Stream imgstream;
        public static System.IO.Stream img_conDati;
        public static bool FotoPronta = false;
        private static SKImageInfo info_img;
        public static SKBitmap immagine_foto;
        private static SKData pngImage;
        public Foto(System.IO.Stream imgScattata)
        {
            FotoPronta = false;
            InitializeComponent();

            // When a photo was already decoded on an earlier page, imgScattata is ignored and the
            // cached photo is drawn again.
            if (imgScattata != null && immagine_foto == null)
            {
                imgstream = imgScattata;
            }

            // The canvas is square, with each side equal to the screen width.
            canvasView.WidthRequest = MainPage.ScreenWidth;
            canvasView.HeightRequest = MainPage.ScreenWidth;

            InizializzaSchermo();
            InizializzaEventi();
        }

        public void InizializzaSchermo()
        {
            //superiore
            var screenWidth = MainPage.ScreenWidth;
            // The margin is 1/20 of the width; for example, 400 gives 20.
            var Margine = screenWidth / 20;

            //intestazione
            Header_logo.WidthRequest = screenWidth / 2.4f;
            Header.HeightRequest = screenWidth / 5;
            Header_logo.Margin = new Thickness(0, Margine, 0, Margine / 10);

        }
        public void InizializzaEventi()
        {
            var tap_share = new TapGestureRecognizer();
            tap_share.Tapped += (s, e) =>
            {
                CondividiFoto();
            };
            ButtShare.GestureRecognizers.Add(tap_share);
        }

        void canvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {

            var surface = e.Surface;
            var canvas = surface.Canvas;
            SKBitmap imgFoto;


            // The stream is decoded only once, because reading it consumes it; later paints reuse
            // the cached bitmap.
            if (immagine_foto == null)
            {
                using (var skstream = new SKManagedStream(imgstream))
                {
                    imgFoto = SKBitmap.Decode(skstream);
                }
                if (imgFoto != null)
                {
                    immagine_foto = imgFoto;
                }
                else
                {
                    imgFoto = immagine_foto;
                }
            }
            else
            {
                imgFoto = immagine_foto;
            }
            // The surface's real pixel size is kept so the overlay can be stretched to fill it.
            info_img = e.Info;


            // The side in pixels is width × density, for example 400 × 2.5 = 1000. The photo is
            // resized to this square, so its aspect ratio is not kept.
            var sizeImg = (int)((float)MainPage.ScreenWidth * MainPage.ScreenDensity);
            var resizeinfo = new SKImageInfo(sizeImg, sizeImg);
            var img_resize = imgFoto.Resize(resizeinfo, SKFilterQuality.Medium);

            canvas.DrawBitmap(img_resize, 0, 0);
            img_resize.Dispose();

            //////////////////////////RIPRODUCO IL CIELO SU OVERLAY///////////////////////////

            string tempTermometro = Temperatura.getTemperaturaAmbiente(false);
            string nome_img = Uty.getNomeOverlayImg(Temperatura.TemperaturaAmbiente);

            // The resource name is "Termometro.img." plus the file name, so every overlay must be
            // embedded under that folder.
            var sAssembly = "Termometro.img."+nome_img;
            using (Stream stream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream(sAssembly))
            {
                imgFoto = SKBitmap.Decode(stream);
            }        
            img_resize = imgFoto.Resize(info_img, SKFilterQuality.Medium);
            imgFoto.Dispose();
            canvas.DrawBitmap(img_resize, 0, 0);
            img_resize.Dispose();
            ///////////////////////////////////////////

            if (DatiMeteo.NomeCitta != "")
            {
                DisegnaTesto(canvas, DatiMeteo.NomeCitta, 0);
            }
            // The temperature is always drawn, but the city only when its name is not empty.
            DisegnaTesto(canvas, tempTermometro, 1);

            // The snapshot is taken after all drawing, so the PNG includes the overlay and the
            // text. The previous PNG is disposed before it is replaced.
            using var snapshot = surface.Snapshot();
            pngImage?.Dispose();
            pngImage = snapshot.Encode();
            img_conDati = pngImage.AsStream();
        }

        /// <summary>
        /// Copies from the stream's current position in 16 KB chunks until Read returns 0.
        /// </summary>
        public static byte[] ReadFully(Stream input)  
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// tipo picks the slot: 0 is the city at bottom left, 1 the temperature at bottom right,
        /// and 2 and 3 are other slots. Any other value draws at (0,0) with the default size.
        /// Positions are fractions of the width in pixels, and y is the text baseline.
        /// </summary>
        void DisegnaTesto(SKCanvas canvas, string Testo, int tipo)
        {
            using (var paint = new SKPaint())
            {
                paint.IsAntialias = true;
                paint.Color = new SKColor(255, 255, 255);

                float addpos_x = 0; //marginsx
                float addpos_y = 0;

                var tempScreenWidth = (float)MainPage.ScreenWidth * (float)MainPage.ScreenDensity;
                if (tipo == 0)
                {
                    //citta
                    addpos_x = tempScreenWidth / 32;
                    addpos_y = tempScreenWidth * 0.96f;
                    // Names longer than 15 characters are cut to 15 plus "...", which is 18
                    // characters.
                    if (Testo.Length > 15)
                    {
                        Testo = Testo.Substring(0, 15);
                        Testo += "...";
                    }
                    paint.TextSize = setTextSizeForWidth(Testo);
                }
                else if (tipo == 1)
                {   //GRADI celsius
                    addpos_x = tempScreenWidth / 1.37f;
                    addpos_y = tempScreenWidth * 0.96f;
                    paint.TextSize = tempScreenWidth/12.5f;
                }
                else if (tipo == 2)
                {
                    // riquadro inferiore
                    addpos_x = tempScreenWidth /3f;
                    addpos_y = tempScreenWidth * 0.9f;
                    var h = tempScreenWidth / 20;
                    paint.TextSize = h;
                }
                else if (tipo == 3)
                {
                    //DATA
                    addpos_x = tempScreenWidth / 35f;
                    addpos_y = tempScreenWidth / 1.48f;
                    var h = tempScreenWidth / 28;
                    paint.TextSize = h;
                }


                // The font is loaded from an embedded resource on every call; tipo 2 keeps the
                // default typeface.
                using (Stream stream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream("Termometro.img.Oxygen-Regular.ttf"))
                {
                    using var customTypeface = SKTypeface.FromStream(stream);
                    if (tipo != 2)
                    {
                        paint.Typeface = customTypeface;
                    }
                    canvas.DrawText(Testo, addpos_x, addpos_y, paint);
                }
            }
        }
        /// <summary>
        /// Pads the text with '-' up to 18 characters, so anything of 18 or fewer uses width/15.
        /// For example, 1000 px gives 1000/15 = 66, because the int cast comes before the division.
        /// Longer text divides by 12 + 0.1 × (length − 18), so 19 characters gives 1000/12.1 = 82.
        /// </summary>
        private static int setTextSizeForWidth(string text)
        {
            int textsize;
            try
            {
                if (text.Length < 18)
                {
                    var d = 18 - text.Length;
                    for (int i = 0; i < d; i++)
                    {
                        text = text + "-";
                    }
                }
                var lunghezza_nome_citta = text.Length;
                var tempScreenWidth = (float)MainPage.ScreenWidth * (float)MainPage.ScreenDensity;
                if (lunghezza_nome_citta <= 18)
                {
                    textsize = (int)tempScreenWidth / 15;
                }
                else
                {
                    double divisore = ((lunghezza_nome_citta - 18) * 0.1f);
                    divisore += 12;
                    textsize = (int)(tempScreenWidth / divisore);
                }

            }
            catch (Exception e)
            {
                // Any exception, such as null text, falls back to size 30.
                textsize = 30;
            }
            return textsize;
        }

        private void CondividiFoto()
        {
            // A new stream over pngImage is made on each share, so repeated shares read from the
            // start. The IShare implementation is resolved through DependencyService.
            Device.BeginInvokeOnMainThread(() =>
            {
                img_conDati = pngImage.AsStream();
                DependencyService.Get<IShare>().Share(ReadFully(img_conDati));
            });
            return;
        }
    }
}
