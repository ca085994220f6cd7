// Stand-in for the phone: it does Android's part and no more. It creates the activity marked MainLauncher = true in
// Termometro.Android, calls its OnCreate, and runs the app's main thread in real time. Touches come as lines on
// standard input; after each line it prints the screen and what the app started or broadcast on Android.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Lottie.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public static class Program
    {
        static bool quit;

        public static void Main()
        {
            MainLoop.Attach();
            var launcher = Assembly.Load("Termometro.Android").GetTypes()
                .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            // The application context is a bare Context, separate from the activity, whereas on
            // Android it is the Application object.
            Android.App.Application.Context = new Android.Content.Context();
            var activity = Activator.CreateInstance(launcher);
            // Only OnCreate is called, through reflection since it is protected; Android would go
            // on with OnStart and OnResume, which never run here.
            typeof(Activity).GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, new object[] { new Android.OS.Bundle() });
            MainLoop.RunPending();
            Print();

            // Touches wait for the main thread to be free: one line at a time, between its own work
            var lines = new System.Collections.Concurrent.BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.Add("quit");
            }) { IsBackground = true }.Start();

            while (!quit)
            {
                while (!quit && lines.TryTake(out var line)) Execute(line);
                MainLoop.RunFor(TimeSpan.FromMilliseconds(20));
            }
        }

        static void Execute(string line)
        {
            var p = line.Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0) return;
            var app = Xamarin.Forms.Application.Current;
            var page = app.VisiblePage;
            string error = null;
            switch (p[0])
            {
                case "tap":
                    if (p.Length < 2 || !(Find(page, p[1]) is View view)) { error = "no view named " + (p.Length < 2 ? "''" : p[1]) + " on this page"; break; }
                    // A tap raises only the view's TapGestureRecognizers, so a Button's Clicked
                    // event, for example, is not raised by it.
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) tap.SendTapped(view);
                    break;
                case "slide":
                    if (p.Length < 3 || !(Find(page, p[1]) is Slider slider) || !double.TryParse(p[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var value)) { error = "usage: slide SLIDER VALUE"; break; }
                    slider.Value = value;
                    break;
                case "pick":
                    if (p.Length < 3 || !(Find(page, p[1]) is Picker picker) || !int.TryParse(p[2], out var index)) { error = "usage: pick PICKER INDEX"; break; }
                    picker.SelectedIndex = index;
                    break;
                case "swipe":
                    if (!(page is CarouselPage carousel) || p.Length < 2 || !int.TryParse(p[1], out var n) || n < 0 || n >= carousel.Children.Count) { error = "nothing to swipe to"; break; }
                    // Any page can be reached at once, where a real swipe only moves to a
                    // neighbouring page.
                    carousel.CurrentPage = carousel.Children[n];
                    break;
                case "yes":
                case "no":
                    var alert = app.OpenAlert;
                    if (alert == null) { error = "no alert is open"; break; }
                    app.OpenAlert = null;
                    alert.Answer.SetResult(p[0] == "yes");
                    break;
                case "back": app.Back(); break;
                case "wait":
                    if (p.Length < 2 || !double.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) { error = "usage: wait SECONDS"; break; }
                    MainLoop.RunFor(TimeSpan.FromSeconds(seconds));
                    break;
                case "set":
                    if (p.Length < 2) { error = "usage: set VARIABLE VALUE"; break; }
                    Environment.SetEnvironmentVariable(p[1], p.Length > 2 ? p[2] : null);
                    break;
                case "show": break;
                case "quit": quit = true; return;
                default: error = "unknown command " + p[0]; break;
            }
            if (error != null) { Console.WriteLine(error); return; }
            MainLoop.RunPending();
            Print();
        }

        // The views on screen: visible, inside visible parents
        static IEnumerable<Element> Visible(Element e)
        {
            if (e == null || (e is VisualElement v && !v.IsVisible)) yield break;
            yield return e;
            foreach (var c in Element.ChildrenOnScreen(e).ToList()) foreach (var d in Visible(c)) yield return d;
        }

        static Element Find(Page page, string name) => Visible(page).FirstOrDefault(e => e.StyleId == name);

        static void Print()
        {
            var app = Xamarin.Forms.Application.Current;
            var page = app.VisiblePage;
            Console.WriteLine("== " + page.GetType().Name + (page is CarouselPage c ? " page " + c.Children.IndexOf(c.CurrentPage) : ""));
            foreach (var e in Visible(page).Where(e => e.StyleId != null))
            {
                string value = e switch
                {
                    Label l => l.Text == null ? null : "\"" + l.Text.Replace("\n", "\\n") + "\"",
                    Image i => i.Source?.ToString(),
                    Slider s => s.Value.ToString(CultureInfo.InvariantCulture),
                    Picker p => p.SelectedItem?.ToString(),
                    AnimationView a => a.Animation,
                    _ => null,
                };
                Console.WriteLine("  " + e.StyleId + (value != null ? ": " + value : ""));
            }
            if (app.OpenAlert != null) Console.WriteLine("alert: " + app.OpenAlert.Title + " | " + app.OpenAlert.Message + " | " + app.OpenAlert.Accept + " / " + app.OpenAlert.Cancel);
            foreach (var s in PhoneState.Started) Console.WriteLine("android: " + s);
            PhoneState.Started.Clear();
            Console.Out.Flush();
        }
    }
}
