// Stand-in for Xamarin.Forms: the pages, views, navigation and main thread that Termometro uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Element
    {
        public string StyleId { get; set; }
        public Element Parent { get; set; }

        // What stands inside an element on screen: a carousel shows its current page
        internal static IEnumerable<Element> ChildrenOnScreen(Element e)
        {
            switch (e)
            {
                case CarouselPage c: return new Element[] { c.CurrentPage };
                case ContentPage c: return new Element[] { c.Content };
                case ScrollView s: return new Element[] { s.Content };
                case Layout l: return l.Children;
                default: return new Element[0];
            }
        }
    }

    public class VisualElement : Element
    {
        public bool IsVisible { get; set; } = true;
        public double WidthRequest { get; set; } = -1;
        public double HeightRequest { get; set; } = -1;
    }

    public class View : VisualElement
    {
        public Thickness Margin { get; set; }
        public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
    }

    public struct Thickness
    {
        public double Left, Top, Right, Bottom;
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }

    public interface IGestureRecognizer { }

    public class TapGestureRecognizer : IGestureRecognizer
    {
        public event EventHandler Tapped;
        internal void SendTapped(View view) => Tapped?.Invoke(view, EventArgs.Empty);
    }

    public class Layout : View
    {
        public IList<View> Children { get; } = new List<View>();
    }
    public class StackLayout : Layout { }
    public class RelativeLayout : Layout { }
    public class ScrollView : View { public View Content { get; set; } }
    public class BoxView : View { }
    public class Label : View { public string Text { get; set; } }

    public class ImageSource
    {
        public string File { get; set; }
        /// <summary>
        /// In this stub a string always becomes a file name. Xamarin.Forms instead turns an
        /// absolute non-file URI, such as an https address, into a UriImageSource.
        /// </summary>
        public static implicit operator ImageSource(string file) => new ImageSource { File = file };
        public override string ToString() => File;
    }
    public class Image : View { public ImageSource Source { get; set; } }

    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(double oldValue, double newValue) { OldValue = oldValue; NewValue = newValue; }
        public double OldValue { get; }
        public double NewValue { get; }
    }

    public class Slider : View
    {
        double maximum = 1, value;
        public event EventHandler<ValueChangedEventArgs> ValueChanged;
        public double Maximum { get => maximum; set { maximum = value; Value = this.value; } }
        public double Value
        {
            get => value;
            set
            {
                var nuovo = Math.Max(0, Math.Min(maximum, value));
                if (nuovo == this.value) return;
                var vecchio = this.value;
                this.value = nuovo;
                ValueChanged?.Invoke(this, new ValueChangedEventArgs(vecchio, nuovo));
            }
        }
    }

    public class Picker : View
    {
        int selectedIndex = -1;
        public IList<string> Items { get; } = new List<string>();
        public IList ItemsSource { get; set; }
        public event EventHandler SelectedIndexChanged;
        public object SelectedItem => selectedIndex < 0 ? null : ItemsSource != null ? ItemsSource[selectedIndex] : Items[selectedIndex];
        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                var nuovo = Math.Max(-1, Math.Min((ItemsSource?.Count ?? Items.Count) - 1, value));
                if (nuovo == selectedIndex) return;
                selectedIndex = nuovo;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// This stub only returns true. In Xamarin.Forms on Android, focusing a Picker opens its
        /// selection dialog.
        /// </summary>
        public bool Focus() => true;
    }

    // ---------------------------------------------------------------- pages

    public class Page : VisualElement
    {
        public INavigation Navigation => new NavigationProxy(this);

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var alert = new Alert { Title = title, Message = message, Accept = accept, Cancel = cancel };
            Application.Current.OpenAlert = alert;
            // Nothing is drawn here. The alert is only kept in Application.OpenAlert, replacing
            // any earlier one, and its task stays pending until something sets Answer.
            // Xamarin.Forms shows a platform dialog instead.
            return alert.Answer.Task;
        }
    }

    internal class Alert
    {
        public string Title, Message, Accept, Cancel;
        public TaskCompletionSource<bool> Answer = new TaskCompletionSource<bool>();
    }

    public class ContentPage : Page { public View Content { get; set; } }

    public class CarouselPage : Page
    {
        ContentPage currentPage;
        public IList<ContentPage> Children { get; } = new List<ContentPage>();
        public ContentPage CurrentPage
        {
            get => currentPage ?? Children.FirstOrDefault();
            set { if (value == CurrentPage) return; currentPage = value; OnCurrentPageChanged(); }
        }
        protected virtual void OnCurrentPageChanged() { }
    }

    public class NavigationPage : Page
    {
        internal readonly List<Page> Stack = new List<Page>();
        public NavigationPage(Page root) { root.Parent = this; Stack.Add(root); }
        public Page CurrentPage => Stack[Stack.Count - 1];
        /// <summary>
        /// This stub ignores the call. Xamarin.Forms stores the value on the page to hide or show
        /// the navigation bar.
        /// </summary>
        public static void SetHasNavigationBar(Page page, bool value) { }
    }

    public interface INavigation
    {
        Task PushAsync(Page page);
        Task PushModalAsync(Page page);
        Task<Page> PopModalAsync();
        IReadOnlyList<Page> ModalStack { get; }
    }

    class NavigationProxy : INavigation
    {
        readonly Page owner;
        public NavigationProxy(Page owner) { this.owner = owner; }

        public Task PushAsync(Page page)
        {
            Element e = owner;
            while (e != null && !(e is NavigationPage)) e = e.Parent;
            if (!(e is NavigationPage nav)) throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
            page.Parent = nav;
            nav.Stack.Add(page);
            Application.Current.VisiblePageChanged();
            return Task.CompletedTask;
        }

        public Task PushModalAsync(Page page)
        {
            Application.Current.ModalStack.Add(page);
            Application.Current.VisiblePageChanged();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => Task.FromResult(Application.Current.PopModal());

        public IReadOnlyList<Page> ModalStack => Application.Current.ModalStack;
    }

    public class Application : Element
    {
        Page mainPage, shown;
        internal readonly List<Page> ModalStack = new List<Page>();
        internal Alert OpenAlert;

        public Application() { Current = this; }
        public static Application Current { get; set; }

        public Page MainPage
        {
            get => mainPage;
            set { mainPage = value; value.Parent = this; VisiblePageChanged(); }
        }

        // The page on screen: the top modal page, else the top of the main page's navigation
        internal Page VisiblePage
        {
            get
            {
                var page = ModalStack.Count > 0 ? ModalStack[ModalStack.Count - 1] : mainPage;
                return page is NavigationPage nav ? nav.CurrentPage : page;
            }
        }

        internal Page PopModal()
        {
            if (ModalStack.Count == 0) throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
            var page = ModalStack[ModalStack.Count - 1];
            ModalStack.RemoveAt(ModalStack.Count - 1);
            VisiblePageChanged();
            return page;
        }

        // The back key: the top modal page, else the top of the navigation stack
        internal void Back()
        {
            if (ModalStack.Count > 0) { PopModal(); return; }
            // When there is no modal page and only the root page is left, the key does nothing
            // here. On Android it would leave the activity.
            if (mainPage is NavigationPage nav && nav.Stack.Count > 1) { nav.Stack.RemoveAt(nav.Stack.Count - 1); VisiblePageChanged(); }
        }

        internal void VisiblePageChanged()
        {
            var page = VisiblePage;
            if (page == shown) return;
            shown = page;
            // Painting happens only when the visible page changes, posted to the main loop.
            // Xamarin.Forms also redraws an SKCanvasView on layout and on InvalidateSurface.
            Device.BeginInvokeOnMainThread(() => Paint(page));
        }

        static void Paint(Element element)
        {
            if (element is SkiaSharp.Views.Forms.SKCanvasView canvas) canvas.Paint();
            foreach (var child in Element.ChildrenOnScreen(element).ToList()) Paint(child);
        }
    }

    // ---------------------------------------------------------------- services

    public static class DependencyService
    {
        static readonly List<Type> types = new List<Type>();
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public static void Register<T>() where T : class => types.Add(typeof(T));

        public static T Get<T>() where T : class
        {
            var type = types.FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
            if (type == null) return null;
            if (!instances.TryGetValue(type, out var instance)) instances[type] = instance = Activator.CreateInstance(type);
            return (T)instance;
        }
    }

    public static class Device
    {
        public static void BeginInvokeOnMainThread(Action action) => Internals.MainLoop.Post(action);

        public static void StartTimer(TimeSpan interval, Func<bool> callback) => Internals.MainLoop.AddTimer(interval, callback);
    }
}

namespace Xamarin.Forms.Internals
{
    // The app's one main thread: posted actions, timers, and the continuations of what its handlers await
    public static class MainLoop
    {
        class Timer { public TimeSpan Interval; public DateTime Due; public Func<bool> Callback; }

        static readonly object gate = new object();
        static readonly Queue<Action> queue = new Queue<Action>();
        static readonly List<Timer> timers = new List<Timer>();

        class Context : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
        }

        public static void Attach() => SynchronizationContext.SetSynchronizationContext(new Context());

        public static void Post(Action action)
        {
            lock (gate) { queue.Enqueue(action); Monitor.PulseAll(gate); }
        }

        internal static void AddTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (gate) timers.Add(new Timer { Interval = interval, Due = DateTime.UtcNow + interval, Callback = callback });
        }

        // Runs what is queued now and what that queues in turn
        public static void RunPending()
        {
            while (true)
            {
                Action action;
                lock (gate) { if (queue.Count == 0) return; action = queue.Dequeue(); }
                action();
            }
        }

        // Runs the main thread in real time until the time is up
        public static void RunFor(TimeSpan time)
        {
            var end = DateTime.UtcNow + time;
            while (true)
            {
                RunPending();
                var now = DateTime.UtcNow;
                Timer due;
                lock (gate) due = timers.Where(t => t.Due <= now).OrderBy(t => t.Due).FirstOrDefault();
                if (due != null)
                {
                    due.Due += due.Interval;
                    if (!due.Callback()) lock (gate) timers.Remove(due);
                    continue;
                }
                if (now >= end) return;
                lock (gate)
                {
                    if (queue.Count > 0) continue;
                    var next = timers.Select(t => t.Due).DefaultIfEmpty(end).Min();
                    if (next > end) next = end;
                    Monitor.Wait(gate, next > now ? next - now : TimeSpan.Zero);
                }
            }
        }
    }
}
