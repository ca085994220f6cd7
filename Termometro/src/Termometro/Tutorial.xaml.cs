/*
 * Runs a swipeable onboarding carousel. The constructor hides the navigation bar, then saves a
 * language code chosen from the current culture and fills the step texts and button label from
 * AppResources. It sizes the logos and animations from the screen width and wires the permission
 * button. Moving to the fifth page asks for GPS through the platform helper, and reaching the
 * sixth page stores the tutorial-seen flag and opens the main page.
 */
using Lottie.Forms;
using System;
using System.Globalization;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Termometro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Tutorial : CarouselPage
    {
        public Tutorial()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            InizializzaLingua();
            InizializzaSchermo();
            InizializzaEventi();
        }

        public void InizializzaSchermo()
        {
            // Get Metrics
            var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            Double Height = mainDisplayInfo.Height;
            Double Width = mainDisplayInfo.Width;
            Double Density = mainDisplayInfo.Density;

            // rendi corretti i parametri
            if (Width > Height) { double x = Height; Height = Width; Width = x; }
            // Width is the shorter side after the swap, so sizes match in either orientation.
            // Dividing by density turns pixels into layout units: 1080x2340 pixels at density 3
            // gives a width of 360, logos of 180 and animations of 288.
            Width /= Density; Height /= Density;

            LogoHeader.WidthRequest = Width * 0.50;
            LogoHeader2.WidthRequest = Width * 0.50;
            LogoHeader3.WidthRequest = Width * 0.50;
            LogoHeader4.WidthRequest = Width * 0.50;
            LogoHeader5.WidthRequest = Width * 0.50;
            LogoHeader6.WidthRequest = Width * 0.50;

            AnimationView1.WidthRequest = Width * 0.80f;
            AnimationView1.HeightRequest = Width * 0.80f;
            AnimationView2.WidthRequest = Width * 0.80f;
            AnimationView2.HeightRequest = Width * 0.80f;
            AnimationView3.WidthRequest = Width * 0.80f;
            AnimationView3.HeightRequest = Width * 0.80f;
            AnimationView4.WidthRequest = Width * 0.80f;
            AnimationView4.HeightRequest = Width * 0.80f;
            AnimationView5.WidthRequest = Width * 0.80f;
            AnimationView5.HeightRequest = Width * 0.80f;
        }
        public void InizializzaLingua()
        {
            string lang = System.Globalization.CultureInfo.CurrentCulture.Name;

            // Each code is checked as a substring of the culture name (for example "it-IT") in
            // this order, and the first match wins. If none match, nothing is saved and any
            // earlier value stays.
            if (lang.Contains("it")) Uty.SalvaImpostazioni("Lingua", "it");
            else if (lang.Contains("en")) Uty.SalvaImpostazioni("Lingua", "en");
            else if (lang.Contains("ja")) Uty.SalvaImpostazioni("Lingua", "ja");
            else if (lang.Contains("fr")) Uty.SalvaImpostazioni("Lingua", "fr");
            else if (lang.Contains("es")) Uty.SalvaImpostazioni("Lingua", "es");
            else if (lang.Contains("pt")) Uty.SalvaImpostazioni("Lingua", "pt");
            else if (lang.Contains("de")) Uty.SalvaImpostazioni("Lingua", "de");
            else if (lang.Contains("ru")) Uty.SalvaImpostazioni("Lingua", "ru");
            else if (lang.Contains("zh")) Uty.SalvaImpostazioni("Lingua", "zh");

            Step1_desc.Text = AppResources.Tutorial_txt1; Step2_desc.Text = AppResources.Tutorial_txt2;
            Step3_desc.Text = AppResources.Tutorial_txt3; Step4_desc.Text = AppResources.Tutorial_txt3bis;
            Step5_desc.Text = AppResources.Tutorial_txt4; Step6_desc.Text = AppResources.Tutorial_txt5;
            ConcediPermessi.Text = AppResources.ConcediPermessi;
        }
        public void InizializzaEventi()
        {
            TapGestureRecognizer TPConcediP = new TapGestureRecognizer();
            // Each tap sends a GPS request through the platform helper, run on the main thread.
            TPConcediP.Tapped += (s, e) => { Device.BeginInvokeOnMainThread(() => DependencyService.Get<IAppSettingsHelper>().RequestGPS()); };
            ConcediPermessi.GestureRecognizers.Add(TPConcediP);
        }
        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();

            // Indexes count from zero, so 4 is the fifth page and 5 is the sixth.
            int currentPage = Children.IndexOf(CurrentPage);
            // The request fires every time the fifth page becomes current, not just once.
            if (currentPage == 4) { Device.BeginInvokeOnMainThread(() => DependencyService.Get<IAppSettingsHelper>().RequestGPS()); }

            if (currentPage == 5) { FineTutorial(); }
        }

        void FineTutorial()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // The flag is saved before the main page opens, both within the same main-thread
                // callback.
                Uty.SalvaImpostazioni("isTutorialVisto", "OK");
                App.CurrentApp.OpenPage(App.PAGE_MAIN);
            });
        }
    }
}
