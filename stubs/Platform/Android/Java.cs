// Stand-in for Java's runtime as Android exposes it (Java.Lang): loading a native library the way
// Android would, and Throwable for crash reports.
using System;
using System.Runtime.InteropServices;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Class Class => new Class(GetType());

        public virtual void Dispose()
        {
        }
    }

    public class Class
    {
        public Class(Type type)
        {
            Name = type.FullName;
        }

        public string Name { get; }
    }

    public class Throwable : System.Exception
    {
        private Throwable(System.Exception exception) : base(exception.Message, exception)
        {
        }

        public static Throwable FromException(System.Exception exception) => new Throwable(exception);
    }

    public static class JavaSystem
    {
        /// <summary>Loads lib{name}.so from beside the app's assemblies, as Android loads it from the APK.</summary>
        public static void LoadLibrary(string name)
        {
            var path = System.IO.Path.Combine(AppContext.BaseDirectory, "lib" + name + ".so");
            if (dlopen(path, 2) == IntPtr.Zero)
            {
                throw new DllNotFoundException("UnsatisfiedLinkError: could not load " + path);
            }
        }

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string fileName, int flags);
    }
}
