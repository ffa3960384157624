/*
 * Tests the help popup and the phrase service in a running app. Popup finds the Close and Next
 * buttons by their resource text, takes the layout two parents above Close as the popup, and uses
 * its second child as the help label. Showing reads that layout's visibility on the main thread.
 * The help test starts the app twice on one data folder, so the second start sees what the first
 * stored.
 */
using System.Linq;
using VoiceTools.Core;
using VoiceTools.Core.Controls;
using VoiceTools.Core.Properties;
using VoiceTools.Core.Services.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace VoiceTools.Tests
{
    public class HelpAndPhraseTests
    {
        static (Label Text, Button Next, Button Close) Popup(Page page)
        {
            var close = AndroidApp.Find<Button>(page, b => b.Text == Resources.Help_Container_Close);
            var next = AndroidApp.Find<Button>(page, b => b.Text == Resources.Help_Container_Next);
            // Relies on Close sitting in a container directly inside the popup layout.
            var popup = (StackLayout)close.Parent.Parent;
            return ((Label)popup.Children[1], next, close);
        }

        static bool Showing(Page page) => AndroidApp.OnMain(() => ((View)Popup(page).Close.Parent.Parent).IsVisible);

        [Fact]
        public void HelpShowsOnceOnFirstVisitStepsThroughItsItemsAndTheToolbarShowsItAgain()
        {
            string dataDir;
            using (var app = AndroidApp.Start(Audio.Voice(220)))
            {
                dataDir = app.DataDir;
                var page = Screen.CurrentPage;
                var (text, next, close) = Popup(page);
                Assert.True(Showing(page));
                // The help items run in this order: pitch, sentence, replay; Next is hidden on the
                // last one.
                Assert.Equal(Resources.Help_Pitch, text.Text);

                AndroidApp.Click(next);
                Assert.Equal(Resources.Help_Sentence, text.Text);
                AndroidApp.Click(next);
                Assert.Equal(Resources.Help_Replay, text.Text);
                Assert.False(next.IsVisible);
                AndroidApp.Click(close);
                Assert.False(Showing(page));
            }

            // Reusing dataDir makes this a restart of the same install.
            using (AndroidApp.Start(Audio.Voice(220), dataDir))
            {
                var page = Screen.CurrentPage;
                // Leaves time for the popup to appear, so the check is not passing just because it
                // runs early.
                System.Threading.Thread.Sleep(300);
                Assert.False(Showing(page));

                // Activating the first toolbar item must bring the help back.
                AndroidApp.OnMain(() => ((IMenuItemController)page.ToolbarItems[0]).Activate());
                Assert.True(Showing(page));
            }
        }

        [Fact]
        public void PhrasesComeFromTheEnabledSourcesWithARemindersEveryXthText()
        {
            using var app = AndroidApp.Start(Audio.Voice(220));
            var settings = Ioc.Resolve<ISettingsService>();
            var phrases = Ioc.Resolve<IPhraseService>();
            settings.Phrases_UseAdvancedPhrases = false;
            // Custom phrases include a blank line and padded text; the later assertion accepts
            // only "One" and "Two", so blanks must be skipped and entries trimmed.
            settings.Phrases_CustomPhrases = "One\n\n  Two  \n";
            settings.Phrases_RemindBreath = false;
            settings.Phrases_RemindWater = true;
            // With water reminders on and RemindEveryX at 3, the texts at indices 2 and 5 are
            // reminders and the rest are custom phrases.
            settings.Phrases_RemindEveryX = 3;
            phrases.Reset();

            var texts = Enumerable.Range(0, 6).Select(i => phrases.GetText()).ToList();
            Assert.All(new[] { 0, 1, 3, 4 }, i => Assert.Contains(texts[i], new[] { "One", "Two" }));
            Assert.All(new[] { 2, 5 }, i => Assert.Contains("water", texts[i].ToLowerInvariant()));

            settings.Phrases_UseCustomPhrases = false;
            settings.Phrases_UseAdvancedPhrases = true;
            settings.Phrases_RemindWater = false;
            // With custom phrases off and advanced on, none of 20 texts may be empty or a custom
            // phrase.
            Assert.DoesNotContain(Enumerable.Range(0, 20).Select(i => phrases.GetText()), t => t == "" || t == "One" || t == "Two");
        }
    }
}
