// Stand-in for Xamarin.Forms.Platform.Android: FormsAppCompatActivity, ViewRenderer,
// PlatformEffect, ElementChangedEventArgs and ToAndroid, and the phone's screen. The page on
// screen (MainPage, the selected Shell tab, pushed and modal pages) gets Appearing/Disappearing as
// on a device and is laid out at 360x640; the renderers and effects the app exports are created
// and attached to its elements; alerts are written to standard output and answered as a test sets
// it (default: cancel).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.OS;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;

namespace Android.Content.Res
{
    public class DisplayMetrics
    {
        public int HeightPixels => Xamarin.Forms.Platform.Android.Screen.Height;
        public int WidthPixels => Xamarin.Forms.Platform.Android.Screen.Width;
        /// <summary>
        /// Density is fixed at 1 here, so pixels equal density-independent units; Android reports
        /// the device's real density.
        /// </summary>
        public float Density => 1f;
    }

    public class Resources
    {
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color color) =>
            new global::Android.Graphics.Color((int)(color.A * 255) << 24 | (int)(color.R * 255) << 16 | (int)(color.G * 255) << 8 | (int)(color.B * 255));
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, AView>
    {
    }

    public class ViewRenderer : global::Android.Views.ViewGroup, IRegisterable, IDisposable
    {
        public ViewRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        public View Element { get; private set; }

        public AView Control { get; private set; }

        public global::Android.Content.Res.Resources Resources { get; } = new global::Android.Content.Res.Resources();

        public void SetElement(View element)
        {
            var old = Element;
            Element = element;
            // This handler stays on the element when another one is set, whereas Xamarin.Forms
            // detaches it from the old element.
            element.PropertyChanged += (sender, e) => OnElementPropertyChanged(sender, e);
            OnElementChanged(new ElementChangedEventArgs<View>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<View> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// The control is only stored here, whereas Xamarin.Forms also adds it to the renderer as a
        /// child view.
        /// </summary>
        protected void SetNativeControl(AView control) => Control = control;

        public void Dispose() => Dispose(true);

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        private Application _application;
        private bool _started;
        private bool _asleep;

        /// <summary>
        /// This and ToolbarResource are stored but not used here, whereas Xamarin.Forms inflates
        /// the tab layout and the toolbar from them.
        /// </summary>
        public int TabLayoutResource { get; set; }

        public int ToolbarResource { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
            if (_started && _asleep)
            {
                _asleep = false;
                _application?.SendResume();
            }
            _started = true;
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
            _asleep = true;
            _application?.SendSleep();
        }

        protected virtual void OnDestroy()
        {
            Screen.Stop();
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
        }

        protected void LoadApplication(Application application)
        {
            _application = application;
            Screen.Show(this, application);
            application.SendStart();
        }

        // Android calls the lifecycle methods; the host stand-in plays Android's part through these.
        public void PerformCreate(Bundle bundle) => OnCreate(bundle);
        public void PerformStart() => OnStart();
        public void PerformResume() => OnResume();
        public void PerformPause() => OnPause();
        public void PerformStop() => OnStop();
        public void PerformDestroy() => OnDestroy();
    }

    /// <summary>The phone's screen: which page is shown, its layout, renderers, effects and alerts.</summary>
    public static class Screen
    {
        public const int Width = 360;
        public const int Height = 640;

        /// <summary>
        /// Elements with no exported ViewRenderer get a plain view here (an ImageView for Image and
        /// ImageButton), so GetRenderer gives null for them, whereas Xamarin.Forms gives them a
        /// built-in renderer.
        /// </summary>
        private static readonly ConditionalWeakTable<Element, AView> _attached = new ConditionalWeakTable<Element, AView>();
        private static readonly PropertyInfo _isPlatformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        private static List<Page> _shown = new List<Page>();
        private static Application _application;
        private static global::Android.Content.Context _context;
        private static int _generation;

        /// <summary>How an alert is answered: true accepts. Default: cancel.</summary>
        public static Func<AlertArguments, bool> AnswerAlert { get; set; } = a => false;

        /// <summary>How an action sheet is answered. Default: its cancel button.</summary>
        public static Func<ActionSheetArguments, string> AnswerActionSheet { get; set; } = a => a.Cancel;

        /// <summary>The titles of the alerts shown so far.</summary>
        public static List<string> Alerts { get; } = new List<string>();

        /// <summary>The renderer created for the element, as Platform.GetRenderer gives it on Android.</summary>
        public static ViewRenderer GetRenderer(VisualElement element) => _attached.TryGetValue(element, out var native) ? native as ViewRenderer : null;

        /// <summary>The page the user sees, innermost.</summary>
        public static Page CurrentPage => _shown.LastOrDefault();

        internal static void Show(global::Android.Content.Context context, Application application)
        {
            _context = context;
            _application = application;
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Screen), Page.AlertSignalName, (page, args) =>
            {
                Alerts.Add(args.Title);
                var answer = AnswerAlert(args);
                Console.WriteLine($"Alert: {args.Title} | {args.Message} [{args.Accept}] [{args.Cancel}] -> {(answer ? args.Accept : args.Cancel)}");
                args.SetResult(answer);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(Screen), Page.ActionSheetSignalName, (page, args) =>
            {
                var answer = AnswerActionSheet(args);
                Console.WriteLine($"Action sheet: {args.Title} [{string.Join("] [", args.Buttons)}] [{args.Cancel}] -> {answer}");
                args.SetResult(answer);
            });
            var generation = ++_generation;
            Device.StartTimer(TimeSpan.FromMilliseconds(50), () =>
            {
                if (generation == _generation)
                {
                    Refresh();
                }
                return generation == _generation;
            });
            Looper.MainLooper.Post(Refresh);
        }

        internal static void Stop()
        {
            _generation++;
            foreach (var page in _shown.AsEnumerable().Reverse())
            {
                page.SendDisappearing();
            }
            _shown = new List<Page>();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(typeof(Screen), Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(typeof(Screen), Page.ActionSheetSignalName);
        }

        /// <summary>Sends Appearing/Disappearing where the pages on screen changed, and lays the page out.</summary>
        private static void Refresh()
        {
            var chain = new List<Page>();
            Collect(_application?.MainPage, chain);
            foreach (var page in _shown.Where(p => !chain.Contains(p)).Reverse().ToList())
            {
                page.SendDisappearing();
            }
            foreach (var page in chain)
            {
                Attach(page);
            }
            var appeared = chain.Where(p => !_shown.Contains(p)).ToList();
            _shown = chain;
            foreach (var page in appeared)
            {
                page.SendAppearing();
            }
            if (chain.Count > 0)
            {
                // Only the innermost page is laid out, at the full 360x640, so a navigation bar,
                // tab bar or Shell chrome takes no room from it as it would on a device.
                chain[chain.Count - 1].Layout(new Rectangle(0, 0, Width, Height));
            }
        }

        private static void Collect(Page page, List<Page> chain, bool root = true)
        {
            if (page == null)
            {
                return;
            }
            chain.Add(page);
            // The modal stack is the app's: a modal page covers everything below it.
            var modal = root ? page.Navigation.ModalStack.LastOrDefault() : null;
            if (modal != null)
            {
                Collect(modal, chain, false);
                return;
            }
            switch (page)
            {
                case Shell shell:
                    var section = shell.CurrentItem?.CurrentItem;
                    if (section?.CurrentItem != null)
                    {
                        Collect(section.Stack.Count > 1 ? section.Stack.Last() : ((IShellContentController)section.CurrentItem).GetOrCreateContent(), chain, false);
                    }
                    break;
                case NavigationPage navigation:
                    Collect(navigation.CurrentPage, chain, false);
                    break;
                case FlyoutPage flyout:
                    Collect(flyout.Detail, chain, false);
                    break;
                case MultiPage<Page> tabs:
                    Collect(tabs.CurrentPage, chain, false);
                    break;
            }
        }

        /// <summary>Enables each element as its renderer would, and creates the exported renderers and effects.</summary>
        private static void Attach(Element element)
        {
            if (!_attached.TryGetValue(element, out _))
            {
                if (element is VisualElement visual)
                {
                    _isPlatformEnabled.SetValue(visual, true);
                }
                AView native = element is Image || element is ImageButton ? new global::Android.Widget.ImageView(_context) : new AView(_context);
                var rendererType = Registrar.Registered.GetHandlerType(element.GetType());
                if (rendererType != null && typeof(ViewRenderer).IsAssignableFrom(rendererType) && element is View view)
                {
                    var renderer = (ViewRenderer)Activator.CreateInstance(rendererType, _context);
                    renderer.SetElement(view);
                    native = renderer;
                }
                _attached.Add(element, native);
                element.EffectControlProvider = new EffectControlProvider(native);
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                if (!(child is Page))
                {
                    Attach(child);
                }
            }
        }

        private class EffectControlProvider : IEffectControlProvider
        {
            private readonly AView _native;

            public EffectControlProvider(AView native)
            {
                _native = native;
            }

            public void RegisterEffect(Effect effect)
            {
                if (effect is PlatformEffect platformEffect)
                {
                    // Only Control is set, and when a renderer was exported it is the renderer
                    // itself, not the renderer's native control; Xamarin.Forms gives the effect
                    // the native control as Control and the renderer as Container. Effects that
                    // are not Android PlatformEffects get nothing here.
                    typeof(PlatformEffect<global::Android.Views.ViewGroup, AView>).GetProperty("Control").SetValue(platformEffect, _native);
                }
            }
        }
    }
}
