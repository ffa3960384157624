// Stand-in for SkiaSharp.Views.Forms (its renderer is not rebuilt): SKCanvasView and SKGLView are
// Forms views that paint for real into an off-screen raster surface of their laid-out size, on
// InvalidateSurface and, while HasRenderLoop is on, on each frame. When ANDROID_SCREENSHOTS names
// a folder, each view's last frame is saved there as <ViewType>.png.
using System;
using System.IO;
using Android.OS;
using SkiaSharp;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }

        public SKImageInfo Info { get; }
    }

    public class SKPaintGLSurfaceEventArgs : EventArgs
    {
        public SKPaintGLSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
            BackendRenderTarget = new RenderTarget { Size = info.Size };
        }

        public class RenderTarget
        {
            public SKSizeI Size { get; internal set; }
        }

        public SKSurface Surface { get; }

        public SKImageInfo Info { get; }

        public RenderTarget BackendRenderTarget { get; }
    }

    public class SKTouchEventArgs : EventArgs
    {
    }

    public static class Extensions
    {
        public static SKColor ToSKColor(this Color color) =>
            new SKColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));
    }

    /// <summary>The shared part of both views: paints into a raster surface of the view's size.</summary>
    public abstract class SKPaintedView : View
    {
        private bool _paintPending;
        private SKSurface _surface;
        private SKImageInfo _info;

        public void InvalidateSurface()
        {
            lock (this)
            {
                if (_paintPending)
                {
                    return;
                }
                _paintPending = true;
            }
            Looper.MainLooper.Post(Paint);
        }

        protected virtual void OnTouch(SKTouchEventArgs e)
        {
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }

        private void Paint()
        {
            lock (this)
            {
                _paintPending = false;
            }
            var width = (int)Math.Round(Width);
            var height = (int)Math.Round(Height);
            if (width <= 0 || height <= 0)
            {
                return;
            }
            // The surface is kept between frames, as a window's is, so a frame that draws nothing
            // leaves the last one showing.
            if (_surface == null || _info.Width != width || _info.Height != height)
            {
                _surface?.Dispose();
                _info = new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Premul);
                _surface = SKSurface.Create(_info);
            }
            Paint(_surface, _info);
            var folder = Environment.GetEnvironmentVariable("ANDROID_SCREENSHOTS");
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
                using (var image = _surface.Snapshot())
                using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                using (var file = File.Create(Path.Combine(folder, GetType().Name + ".png")))
                {
                    data.SaveTo(file);
                }
            }
        }

        private protected abstract void Paint(SKSurface surface, SKImageInfo info);
    }

    public class SKCanvasView : SKPaintedView
    {
        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
        }

        private protected override void Paint(SKSurface surface, SKImageInfo info) => OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
    }

    public class SKGLView : SKPaintedView
    {
        private bool _hasRenderLoop;

        /// <summary>While on, the view paints a frame about every 33 ms.</summary>
        public bool HasRenderLoop
        {
            get => _hasRenderLoop;
            set
            {
                if (_hasRenderLoop == value)
                {
                    return;
                }
                _hasRenderLoop = value;
                if (value)
                {
                    Device.StartTimer(TimeSpan.FromMilliseconds(33), () =>
                    {
                        InvalidateSurface();
                        return _hasRenderLoop;
                    });
                }
            }
        }

        protected virtual void OnPaintSurface(SKPaintGLSurfaceEventArgs e)
        {
        }

        private protected override void Paint(SKSurface surface, SKImageInfo info) => OnPaintSurface(new SKPaintGLSurfaceEventArgs(surface, info));
    }
}
