/*
 * Drives the app's review and purchase prompts, and the settings page's store and email commands,
 * through a simulated Android host. Prepare seeds a fresh temporary data directory and preference
 * counters so that a start lands just below or at the review thresholds. The app is then started
 * against that directory. Alerts are answered through Screen.AnswerAlert, and AndroidApp.Log
 * captures the app's output so that store and alert activity can be asserted as text.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using VoiceTools.Core.Properties;
using VoiceTools.Core.Services;
using VoiceTools.Core.ViewModels;
using VoiceTools.Core.Views;
using Xamarin.Essentials;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace VoiceTools.Tests
{
    public class ReviewTests
    {
        /// <summary>
        /// Leaves the unique-day count one short of its threshold, with the last open a day ago, so
        /// opening today counts as a new unique day; the event count and first-open age then decide
        /// whether any prompt qualifies.
        /// </summary>
        static string Prepare(int events, int daysSinceFirstOpen)
        {
            var dataDir = Directory.CreateTempSubdirectory("voicetools").FullName;
            // ANDROID_DATA_DIR is process-wide, so every later start in the same process sees this
            // directory until the variable is set again.
            Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", dataDir);
            Preferences.Set(ReviewService.SETTING_VERSION, "1.0");
            Preferences.Set(ReviewService.SETTING_LASTOPENDATE, DateTime.UtcNow.AddDays(-1));
            Preferences.Set(ReviewService.SETTING_UNIQUEDAYCOUNT, ReviewService.THRESHOLD_UNIQUEDAYCOUNT - 1);
            Preferences.Set(ReviewService.SETTING_EVENTCOUNT, events);
            Preferences.Set(PurchaseService.PURCHASEPROMPT_FIRSTOPEN, DateTime.UtcNow.AddDays(-daysSinceFirstOpen));
            return dataDir;
        }

        [Fact]
        public void StartAsksForAReviewOnEvenDaysAndOffersThePurchaseOnOddDaysOnceTheirThresholdsAreMet()
        {
            // The parity of the UTC day of year chooses the expected prompt: day 34 is even and
            // expects the review alert, while day 35 is odd and expects the purchase page.
            var evenDay = DateTime.UtcNow.DayOfYear % 2 == 0;
            string log;
            // With events one short of the threshold and three days since first open, neither
            // prompt should appear.
            using (var app = AndroidApp.Start(Audio.Voice(220), Prepare(ReviewService.THRESHOLD_EVENTCOUNT - 1, 3)))
            {
                Thread.Sleep(500);
                Assert.DoesNotContain(Resources.Review_Prompt_Title, Screen.Alerts);
                Assert.IsType<PitchPage>(Screen.CurrentPage);
            }

            AndroidApp second = null;
            // Every alert is answered yes, which is what makes accepting the review prompt open
            // the store.
            Screen.AnswerAlert = a => true;
            // On odd days the predicate accepts any text, so only even days require the store line
            // to appear in the captured log.
            log = AndroidApp.Log(() =>
            {
                second = AndroidApp.Start(Audio.Voice(220), Prepare(ReviewService.THRESHOLD_EVENTCOUNT, 8), waitForTabs: false);
                AndroidApp.WaitFor(() => evenDay ? Screen.Alerts.Contains(Resources.Review_Prompt_Title) : Screen.CurrentPage is PurchasePromptPage);
            }, text => !evenDay || text.Contains("Store: review page of"));
            second.Dispose();
            Assert.Equal(evenDay, log.Contains("Store: review page of " + ReviewService.APP_ID_ANDROID));
            Assert.Equal(evenDay, Screen.Alerts.Contains(Resources.Review_Prompt_Title));
            // Only the alert text up to the opening bracket is matched.
            Assert.Equal(evenDay, log.Contains($"Alert: {Resources.Review_Prompt_Title} | To support the app, we politely ask you to rate or review Voice Tools if you feel it is useful. ["));
        }

        [Fact]
        public void RateAppOpensTheReviewPageAndEmailUsComposesTheDiagnostics()
        {
            using var app = AndroidApp.Start(Audio.Voice(220));
            var settings = (SettingsViewModel)AndroidApp.SelectTab<SettingsPage>().BindingContext;
            var log = AndroidApp.Log(() =>
            {
                AndroidApp.OnMain(() => settings.RateApp_Command.Execute(null));
            }, text => text.Contains("Store: review page of"));
            Assert.Contains("Store: review page of " + ReviewService.APP_ID_ANDROID, log);

            // Advert removal is purchased first, and the composed message is then expected to
            // carry a purchase diagnostics line.
            AndroidApp.OnMain(() => settings.Purchase_RemoveAdverts_Command.Execute(null));
            AndroidApp.OnMain(() => settings.EmailUs_Command.Execute(null));
            var outbox = Path.Combine(app.DataDir, "outbox");
            // The message is searched for at any depth under the outbox folder of the app's data
            // directory, and Single below also requires that exactly one was written.
            AndroidApp.WaitFor(() => Directory.Exists(outbox) && Directory.GetFiles(outbox, "message.txt", SearchOption.AllDirectories).Any());
            var message = File.ReadAllText(Directory.GetFiles(outbox, "message.txt", SearchOption.AllDirectories).Single());
            Assert.Contains("App Version: 1.0", message);
            Assert.Contains("Device Platform: Android", message);
            Assert.Contains("Diagnostics-Purchase: 012 NULL", message);
        }
    }
}
