/*
 * Picks a reminder on every Nth GetText call when any reminder source is on; otherwise it returns
 * a random phrase from the enabled custom and advanced sources. Resource strings are read by key
 * prefix from the invariant-culture resource set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using VoiceTools.Core.Properties;
using VoiceTools.Core.Services.Interfaces;

namespace VoiceTools.Core.Services
{
    /// <summary>
    /// Gives a random phrase to read from the sources enabled in Settings; every
    /// Phrases_RemindEveryX-th text is a breath or water reminder instead, when those are on.
    /// </summary>
    public class RandomTextService : IPhraseService
    {
        private ISettingsService _settingsService;
        private Random _random = new Random();
        /// <summary>
        /// Calls since construction or Reset; this count is used only for the reminder interval.
        /// </summary>
        private int _count;

        public RandomTextService(ISettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        public string GetText()
        {
            // The count is incremented before the test, so with Phrases_RemindEveryX = 3, calls 3,
            // 6, 9 and so on give reminders.
            _count++;

            var reminders = new List<string>();
            if (_settingsService.Phrases_RemindBreath) reminders.AddRange(ReadStrings(Reminders.ResourceManager, "Breath"));
            if (_settingsService.Phrases_RemindWater) reminders.AddRange(ReadStrings(Reminders.ResourceManager, "Water"));
            // The greater-than-zero check keeps the modulus from dividing by zero.
            if (reminders.Any() && _settingsService.Phrases_RemindEveryX > 0 && _count % _settingsService.Phrases_RemindEveryX == 0)
            {
                return reminders[_random.Next(reminders.Count)];
            }

            var phrases = new List<string>();
            if (_settingsService.Phrases_UseCustomPhrases)
            {
                // One custom phrase per line; trimming also removes a trailing carriage return,
                // blank lines are dropped and a null setting counts as empty.
                phrases.AddRange((_settingsService.Phrases_CustomPhrases ?? "").Split('\n').Select(p => p.Trim()).Where(p => p.Length > 0));
            }
            if (_settingsService.Phrases_UseAdvancedPhrases)
            {
                phrases.AddRange(ReadStrings(PhrasesAdvanced.ResourceManager, ""));
            }
            // Returns an empty string when no enabled source gives a phrase.
            return phrases.Any() ? phrases[_random.Next(phrases.Count)] : "";
        }

        public void Reset()
        {
            _count = 0;
        }

        private static IEnumerable<string> ReadStrings(ResourceManager resources, string keyPrefix)
        {
            // An empty prefix matches every key, so the whole PhrasesAdvanced set is read.
            return resources.GetResourceSet(CultureInfo.InvariantCulture, true, true).Cast<DictionaryEntry>()
                .Where(e => ((string)e.Key).StartsWith(keyPrefix))
                .OrderBy(e => (string)e.Key)
                .Select(e => (string)e.Value);
        }
    }
}
