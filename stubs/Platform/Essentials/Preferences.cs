// Stand-in for Xamarin.Essentials.Preferences: values kept in a file under ANDROID_DATA_DIR, so
// settings survive a restart of the app.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Unlike Xamarin.Essentials, which also stores long and float values, has ContainsKey and
    /// Clear, and takes a shared store name, this stub has only these members and one store.
    /// </summary>
    public static class Preferences
    {
        private static readonly object _lock = new object();
        private static Dictionary<string, string> _values;
        private static string _loadedFrom;

        private static string FilePath => Path.Combine(Platform.DataDirectory, "preferences.txt");

        private static Dictionary<string, string> Values
        {
            get
            {
                // Loaded again when the data folder changes, as a restart with another one would.
                if (_values == null || _loadedFrom != FilePath)
                {
                    _loadedFrom = FilePath;
                    _values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Where(l => l.Contains("=")).ToDictionary(l => Unescape(l.Substring(0, l.IndexOf('='))), l => Unescape(l.Substring(l.IndexOf('=') + 1)))
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        public static string Get(string key, string defaultValue) => Read(key, defaultValue, s => s);
        public static int Get(string key, int defaultValue) => Read(key, defaultValue, s => int.Parse(s, CultureInfo.InvariantCulture));
        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue, bool.Parse);
        public static double Get(string key, double defaultValue) => Read(key, defaultValue, s => double.Parse(s, CultureInfo.InvariantCulture));
        public static DateTime Get(string key, DateTime defaultValue) => Read(key, defaultValue, s => DateTime.FromBinary(long.Parse(s, CultureInfo.InvariantCulture)));

        public static void Set(string key, string value) => Write(key, value);
        public static void Set(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));
        public static void Set(string key, bool value) => Write(key, value.ToString());
        public static void Set(string key, double value) => Write(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static void Set(string key, DateTime value) => Write(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));

        public static void Remove(string key) => Write(key, null);

        private static T Read<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (_lock)
            {
                return Values.TryGetValue(key, out var text) ? parse(text) : defaultValue;
            }
        }

        private static void Write(string key, string value)
        {
            lock (_lock)
            {
                if (value == null)
                {
                    Values.Remove(key);
                }
                else
                {
                    Values[key] = value;
                }
                File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "=" + Escape(p.Value)));
            }
        }

        private static string Escape(string text) => text.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\e");

        private static string Unescape(string text)
        {
            var result = new System.Text.StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                {
                    i++;
                    result.Append(text[i] == 'n' ? '\n' : text[i] == 'r' ? '\r' : text[i] == 'e' ? '=' : text[i]);
                }
                else
                {
                    result.Append(text[i]);
                }
            }
            return result.ToString();
        }
    }
}
