/*
 * A settings page for choosing one of six skins. The constructor builds the XAML layout, sizes its
 * images from the screen width, fills the labels from the localized resources and marks the active
 * skin's dot. It then wires the tap handlers. Tapping a skin row saves the choice through
 * Uty.SalvaImpostazioni, passes it to Skin.setSkin and moves the dot with ImpostaPuntino. Tapping
 * Back pops the page off the modal stack. The skin number 1–6 is the only value that links the
 * stored setting, Skin.IDSKIN and the six Skin_SelN dot images.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Termometro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkinSelect : ContentPage
    {
        /// <summary>
        /// InitializeComponent has to run first, because it creates the named elements that the
        /// three setup methods reach. Layout, text and events touch separate properties, so their
        /// order after that does not matter.
        /// </summary>
        public SkinSelect()
        {
            InitializeComponent();
            InizializzaSchermo();
            InizializzaLingua();
            InizializzaEventi();
        }
        /// <summary>
        /// Besides the text, this method also marks the dot of the skin that Skin.IDSKIN currently
        /// holds. The page therefore opens with the active skin already shown.
        /// </summary>
        public void InizializzaLingua()
        {
            LabSikin.Text = AppResources.Skin;           

            // Only values 1 to 6 call ImpostaPuntino. Any other IDSKIN leaves every dot image as
            // the XAML set it.
            if (Skin.IDSKIN == 1)
                ImpostaPuntino(1);
            else if (Skin.IDSKIN == 2)
                ImpostaPuntino(2);
            else if (Skin.IDSKIN == 3)
                ImpostaPuntino(3);
            else if (Skin.IDSKIN == 4)
                ImpostaPuntino(4);
            else if (Skin.IDSKIN == 5)
                ImpostaPuntino(5);
            else if (Skin.IDSKIN == 6)
                ImpostaPuntino(6);

            // Each SkinNomeN resource labels the row with the same number, so the name order must
            // match the Skin1–Skin6 rows and their ids.
            Skin_Nome1.Text =  AppResources.SkinNome1;
            Skin_Nome2.Text =  AppResources.SkinNome2;
            Skin_Nome3.Text =  AppResources.SkinNome3;
            Skin_Nome4.Text =  AppResources.SkinNome4;
            Skin_Nome5.Text =  AppResources.SkinNome5;
            Skin_Nome6.Text =  AppResources.SkinNome6;
        }
        public void InizializzaEventi()
        {
            // The Back element is not a Button, so a TapGestureRecognizer on it gives it tap
            // handling.
            var tapGestureRecognizerBack = new TapGestureRecognizer();
            tapGestureRecognizerBack.Tapped += (s, e) =>
            {                
                // The pop is awaited inside a lambda queued on the UI thread, so the tap handler
                // itself returns at once.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PopModalAsync();                    
                });                
            };
            Back.GestureRecognizers.Add(tapGestureRecognizerBack);
            

            var tapGestureRecognizerSkin1 = new TapGestureRecognizer();
            // All six handlers follow one pattern that differs only in the number. A new skin
            // needs its own recognizer, storage string, setSkin value and dot, all with the same
            // number.
            tapGestureRecognizerSkin1.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The choice is stored first under the "Skin" key as a string, then applied,
                    // then shown. The saved value and the dot always refer to the same number.
                    Uty.SalvaImpostazioni("Skin", "1");
                    Skin.setSkin(1);

                    ImpostaPuntino(1);
                });
            };
            Skin1.GestureRecognizers.Add(tapGestureRecognizerSkin1);
            var tapGestureRecognizerSkin2 = new TapGestureRecognizer();
            tapGestureRecognizerSkin2.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Uty.SalvaImpostazioni("Skin", "2");
                    Skin.setSkin(2);

                    ImpostaPuntino(2);
                });
            };
            Skin2.GestureRecognizers.Add(tapGestureRecognizerSkin2);


            var tapGestureRecognizerSkin3 = new TapGestureRecognizer();
            tapGestureRecognizerSkin3.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Uty.SalvaImpostazioni("Skin", "3");
                    Skin.setSkin(3);

                    ImpostaPuntino(3);
                });
            };
            Skin3.GestureRecognizers.Add(tapGestureRecognizerSkin3);


            var tapGestureRecognizerSkin4 = new TapGestureRecognizer();
            tapGestureRecognizerSkin4.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Uty.SalvaImpostazioni("Skin", "4");
                    Skin.setSkin(4);

                    ImpostaPuntino(4);
                });
            };
            Skin4.GestureRecognizers.Add(tapGestureRecognizerSkin4);

            var tapGestureRecognizerSkin5 = new TapGestureRecognizer();
            tapGestureRecognizerSkin5.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Uty.SalvaImpostazioni("Skin", "5");
                    Skin.setSkin(5);

                    ImpostaPuntino(5);
                });
            };
            Skin5.GestureRecognizers.Add(tapGestureRecognizerSkin5);

            var tapGestureRecognizerSkin6 = new TapGestureRecognizer();
            tapGestureRecognizerSkin6.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Uty.SalvaImpostazioni("Skin", "6");
                    Skin.setSkin(6);

                    ImpostaPuntino(6);
                });
            };
            Skin6.GestureRecognizers.Add(tapGestureRecognizerSkin6);
        }

        /// <summary>
        /// Every dot is reset to the unselected image before one is marked. Moving from skin 2 to 5
        /// therefore leaves only Skin_Sel5 selected. A number outside 1–6 leaves all six
        /// unselected.
        /// </summary>
        private void ImpostaPuntino(int IDSKIN)
        {
            Skin_Sel1.Source = "puntino_unselected.png";
            Skin_Sel2.Source = "puntino_unselected.png";
            Skin_Sel3.Source = "puntino_unselected.png";
            Skin_Sel4.Source = "puntino_unselected.png";
            Skin_Sel5.Source = "puntino_unselected.png";
            Skin_Sel6.Source = "puntino_unselected.png";

            if (IDSKIN == 1)
                Skin_Sel1.Source = "puntino_selected.png";
            if (IDSKIN == 2)
                Skin_Sel2.Source = "puntino_selected.png";
            if (IDSKIN == 3)
                Skin_Sel3.Source = "puntino_selected.png";
            if (IDSKIN == 4)
                Skin_Sel4.Source = "puntino_selected.png";
            if (IDSKIN == 5)
                Skin_Sel5.Source = "puntino_selected.png";
            if (IDSKIN == 6)
                Skin_Sel6.Source = "puntino_selected.png";
        }
        /// <summary>
        /// Every size here is a fraction of MainPage.ScreenWidth, so the page scales with the
        /// device. For a width of 360, margPref is 18.
        /// </summary>
        public void InizializzaSchermo()
        {
            var width = MainPage.ScreenWidth;            
            // margPref is the base spacing unit. Its divisions by 1.2 and 2 give the horizontal
            // and vertical margins used below.
            var margPref = (width / 20);
            
            // The logo takes half the screen width, for example 180 when the width is 360.
            LogoHeader.WidthRequest = MainPage.ScreenWidth * 0.5;
            Img_back.HeightRequest = (width / 20);

            // Each skin preview is one seventh of the screen width. Its horizontal margins are
            // margPref/1.2 (15 at width 360) and its vertical margins are margPref/2 (9).
            Skin_Img1.WidthRequest = (width / 7);
            Skin_Img1.Margin = new Thickness(margPref / 1.2f, margPref / 2, margPref / 1.2f, margPref / 2);
            // Each dot is one twentieth of the width (18 at 360). It has 9 on the left and 15 on
            // the right at that width, with no vertical margin.
            Skin_Sel1.WidthRequest = width / 20;
            Skin_Sel1.Margin = new Thickness(margPref / 2, 0, margPref / 1.2f, 0);

            Skin_Img2.WidthRequest = (width / 7);
            Skin_Img2.Margin = new Thickness(margPref / 1.2f, margPref / 2, margPref / 1.2f, margPref / 2);
            Skin_Sel2.WidthRequest = width / 20;
            Skin_Sel2.Margin = new Thickness(margPref / 2, 0, margPref / 1.2f, 0);

            Skin_Img3.WidthRequest = (width / 7);
            Skin_Img3.Margin = new Thickness(margPref / 1.2f, margPref / 2, margPref / 1.2f, margPref / 2);
            Skin_Sel3.WidthRequest = width / 20;
            Skin_Sel3.Margin = new Thickness(margPref / 2, 0, margPref / 1.2f, 0);

            Skin_Img4.WidthRequest = (width / 7);
            Skin_Img4.Margin = new Thickness(margPref / 1.2f, margPref / 2, margPref / 1.2f, margPref / 2);
            Skin_Sel4.WidthRequest = width / 20;
            Skin_Sel4.Margin = new Thickness(margPref / 2, 0, margPref / 1.2f, 0);

            Skin_Img5.WidthRequest = (width / 7);
            Skin_Img5.Margin = new Thickness(margPref / 1.2f, margPref / 2, margPref / 1.2f, margPref / 2);
            Skin_Sel5.WidthRequest = width / 20;
            Skin_Sel5.Margin = new Thickness(margPref / 2, 0, margPref / 1.2f, 0);

            Skin_Img6.WidthRequest = (width / 7);
            Skin_Img6.Margin = new Thickness(margPref / 1.2f, margPref / 2, margPref / 1.2f, margPref / 2);
            Skin_Sel6.WidthRequest = width / 20;
            Skin_Sel6.Margin = new Thickness(margPref / 2, 0, margPref / 1.2f, 0);

            // The separator's height uses the same one-twentieth step as the back icon and the
            // dots.
            LineaSeparazione.HeightRequest = (width / 20);
        }
    }
}
