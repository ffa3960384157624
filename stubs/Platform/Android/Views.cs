// Stand-in for Android's views, widgets and graphics (Android.Views, Android.Widget,
// Android.Graphics): plain objects that keep what is set on them.
using System;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb)
        {
            ToArgb = argb;
        }

        public int ToArgb { get; }
    }

    public class PorterDuff
    {
        public enum Mode
        {
            SrcIn = 5
        }
    }

    public class ColorFilter
    {
    }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
        {
            Color = color;
            Mode = mode;
        }

        public Color Color { get; }

        public PorterDuff.Mode Mode { get; }
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128
    }

    [Flags]
    public enum GravityFlags
    {
        Center = 17
    }

    public enum TextAlignment
    {
        Center = 4
    }

    public class Window
    {
        public WindowManagerFlags Flags { get; private set; }

        public Android.Graphics.Color StatusBarColor { get; private set; }

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;

        public void SetStatusBarColor(Android.Graphics.Color color) => StatusBarColor = color;
    }

    public class View
    {
        public View(Android.Content.Context context)
        {
            Context = context;
        }

        public Android.Content.Context Context { get; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public TextAlignment TextAlignment { get; set; }

        public event EventHandler Click;

        /// <summary>
        /// This invokes the handlers directly and returns nothing, while Android's performClick
        /// returns whether a click listener was called.
        /// </summary>
        public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class ViewGroup : View
    {
        public ViewGroup(Android.Content.Context context) : base(context)
        {
        }

        public class LayoutParams
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; }

            public int Height { get; }
        }
    }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        public TextView(Android.Content.Context context) : base(context)
        {
        }

        /// <summary>
        /// This can be set from any thread here, unlike Android, where changing an attached view
        /// off its UI thread throws CalledFromWrongThreadException.
        /// </summary>
        public string Text { get; set; }

        public Android.Views.GravityFlags Gravity { get; set; }

        public float TextSize { get; set; }

        public Android.Graphics.Color TextColor { get; private set; }

        public void SetTextColor(Android.Graphics.Color color) => TextColor = color;
    }

    public class ImageView : Android.Views.View
    {
        public ImageView(Android.Content.Context context) : base(context)
        {
        }

        public Android.Graphics.ColorFilter ColorFilter { get; private set; }

        public void SetColorFilter(Android.Graphics.ColorFilter filter) => ColorFilter = filter;
    }

    public class LinearLayout : Android.Views.ViewGroup
    {
        public LinearLayout(Android.Content.Context context) : base(context)
        {
        }

        public new class LayoutParams : Android.Views.ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }
}
