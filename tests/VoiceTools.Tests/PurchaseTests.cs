/*
 * TestBilling is an in-memory IInAppBilling: connecting and acknowledging succeed, and product
 * info reports the given price for each id. An unpaid purchase returns null; a paid one is
 * recorded and listed by GetPurchasesAsync. Tests put it in CrossInAppBilling.Current before
 * starting the app, and Dispose puts the original store back after each test, since xUnit creates
 * and disposes a class instance per test. Outcomes are read from alerts, Preferences, captured
 * console output and the advert renderers' native controls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Plugin.InAppBilling;
using VoiceTools.Core;
using VoiceTools.Core.Properties;
using VoiceTools.Core.Services;
using VoiceTools.Core.Services.Interfaces;
using VoiceTools.Core.ViewModels;
using VoiceTools.Core.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using AdView = VoiceTools.Core.Controls.AdView;

namespace VoiceTools.Tests
{
    /// <summary>A store that sells at the given price and, when paid, completes purchases: tests only.</summary>
    class TestBilling : IInAppBilling
    {
        readonly string _price;
        readonly bool _paid;
        /// <summary>
        /// Grows only in PurchaseAsync when paid; returned for every itemType.
        /// </summary>
        readonly List<InAppBillingPurchase> _purchases = new List<InAppBillingPurchase>();

        public TestBilling(string price, bool paid)
        {
            _price = price;
            _paid = paid;
        }

        public Task<bool> ConnectAsync() => Task.FromResult(true);
        public Task DisconnectAsync() => Task.CompletedTask;
        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) => Task.FromResult(_purchases.AsEnumerable());
        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds) =>
            Task.FromResult(productIds.Select(id => new InAppBillingProduct { ProductId = id, LocalizedPrice = _price }));
        public Task<bool> AcknowledgePurchaseAsync(string purchaseToken) => Task.FromResult(true);

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType)
        {
            if (!_paid)
            {
                return Task.FromResult<InAppBillingPurchase>(null);
            }
            // Each paid purchase succeeds at once with a fixed token.
            var purchase = new InAppBillingPurchase { ProductId = productId, State = PurchaseState.PurchasedSuccessfully, TransactionDateUtc = DateTime.UtcNow, PurchaseToken = "token" };
            _purchases.Add(purchase);
            return Task.FromResult(purchase);
        }
    }

    public class PurchaseTests : IDisposable
    {
        /// <summary>
        /// Captured when the test instance is created, before a test swaps in TestBilling.
        /// </summary>
        readonly IInAppBilling _store = CrossInAppBilling.Current;

        public void Dispose() => CrossInAppBilling.Current = _store;

        /// <summary>
        /// Switches to the settings tab and returns its view model.
        /// </summary>
        static SettingsViewModel Settings() => (SettingsViewModel)AndroidApp.SelectTab<SettingsPage>().BindingContext;

        [Fact]
        public void RemoveAdvertsStaysUnpaidAndRestoreFindsNothing()
        {
            // Uses whatever store is current, which this test expects never to complete a
            // purchase.
            using var app = AndroidApp.Start(Audio.Voice(220));
            var settings = Settings();
            // Log captures console output until "was not paid" appears; the full line names the
            // product id.
            var log = AndroidApp.Log(() =>
            {
                AndroidApp.OnMain(() => settings.Purchase_RemoveAdverts_Command.Execute(null));
            }, text => text.Contains("was not paid"));
            Assert.Contains("purchase of remove_adverts was not paid", log);
            Assert.False(Ioc.Resolve<IPurchaseService>().RemoveAdverts);
            Assert.DoesNotContain(Resources.Purchase_Success_Title, Screen.Alerts);

            AndroidApp.OnMain(() => settings.Purchase_Restore_Command.Execute(null));
            AndroidApp.WaitFor(() => Screen.Alerts.LastOrDefault() == Resources.Purchase_NothingToRestore_Title);
        }

        [Fact]
        public void AdvertChoicesOpensThePromptWithTheStorePriceAndItsChoicesClose()
        {
            using var app = AndroidApp.Start(Audio.Voice(220));
            var settings = Settings();
            AndroidApp.OnMain(() => settings.AdvertChoices_Command.Execute(null));
            AndroidApp.WaitFor(() => Screen.CurrentPage is PurchasePromptPage);
            var prompt = (PurchasePromptViewModel)Screen.CurrentPage.BindingContext;
            // The lifetime button text carries the price the current store reports.
            Assert.Contains("$1.99", prompt.LifeTimeButtonText);

            AndroidApp.OnMain(() => prompt.Command_ShowAds.Execute(null));
            AndroidApp.WaitFor(() => Screen.CurrentPage is SettingsPage);
            // Default false makes the check fail unless Show Ads actually stored true.
            Assert.True(Preferences.Get(PurchaseService.SETTING_ADMOB_PERSONALISED, false));

            AndroidApp.OnMain(() => settings.AdvertChoices_Command.Execute(null));
            AndroidApp.WaitFor(() => Screen.CurrentPage is PurchasePromptPage);
            var log = AndroidApp.Log(() =>
            {
                AndroidApp.OnMain(() => prompt.Command_ShowPrivacyPolicy.Execute(null));
                AndroidApp.WaitFor(() => Screen.CurrentPage is SettingsPage);
            });
            // The privacy policy is opened through the browser, which writes this line to the log.
            Assert.Contains("Browser: open " + PurchasePromptViewModel.PRIVACY_POLICY_URL, log);
        }

        [Fact]
        public void APoundOrEuroPriceOpensTheEUPromptWhoseChoiceIsNonPersonalised()
        {
            // A pound price selects the EU variant of the prompt.
            CrossInAppBilling.Current = new TestBilling("£1.49", false);
            using var app = AndroidApp.Start(Audio.Voice(220));
            // Preset to true so reading false at the end proves the non-personalised choice wrote
            // it.
            Preferences.Set(PurchaseService.SETTING_ADMOB_PERSONALISED, true);
            var settings = Settings();
            AndroidApp.OnMain(() => settings.AdvertChoices_Command.Execute(null));
            AndroidApp.WaitFor(() => Screen.CurrentPage is PurchasePromptEUPage);

            AndroidApp.OnMain(() => ((PurchasePromptViewModel)Screen.CurrentPage.BindingContext).Command_ShowAdsNonPersonalised.Execute(null));
            AndroidApp.WaitFor(() => Screen.CurrentPage is SettingsPage);
            Assert.False(Preferences.Get(PurchaseService.SETTING_ADMOB_PERSONALISED, true));
        }

        [Fact]
        public void APaidPurchaseRemovesTheAdvertsAndThePurchaseRows()
        {
            // A paying store, so the purchase completes and is recorded.
            CrossInAppBilling.Current = new TestBilling("$1.99", true);
            string dataDir;
            using (var app = AndroidApp.Start(Audio.Voice(220)))
            {
                dataDir = app.DataDir;
                var settings = Settings();
                AndroidApp.OnMain(() => settings.Purchase_RemoveAdverts_Command.Execute(null));
                AndroidApp.WaitFor(() => Screen.Alerts.LastOrDefault() == Resources.Purchase_Success_Title);
                // The remove-adverts row hides as soon as the purchase succeeds.
                Assert.False(settings.Purchase_RemoveAds_Visible);
            }

            // A banner already showing stays until the next start; then no advert is shown.
            using (AndroidApp.Start(Audio.Voice(220), dataDir))
            {
                // After restarting on the same data, the pitch tab's advert is hidden.
                Assert.False(AndroidApp.Find<AdView>(Screen.CurrentPage).IsVisible);
                AndroidApp.SelectTab<SettingsPage>();
                // The restore-purchases button is no longer present on the settings tab.
                Assert.Null(AndroidApp.Find<Button>(Screen.CurrentPage, b => b.Text == Resources.Settings_UI_Actions_RestorePurchases));
            }
        }

        [Fact]
        public void AdvertsAreRequestedOncePerUnitAMinuteAndAfterAnOpenedAdvertTheInHouseOneOffersThePurchase()
        {
            using var app = AndroidApp.Start(Audio.Voice(220));
            var pitchAd = AndroidApp.Find<AdView>(Screen.CurrentPage);
            // Waits for the native banner, so the log below covers only the tab changes.
            AndroidApp.WaitFor(() => Screen.GetRenderer(pitchAd)?.Control != null);
            var log = AndroidApp.Log(() =>
            {
                AndroidApp.SelectTab<TonePage>();
                AndroidApp.SelectTab<VolumePage>();
                AndroidApp.SelectTab<PitchPage>();
                Thread.Sleep(300);
            });
            var requests = Regex.Matches(log, "banner requested for (\\S+)").Select(m => m.Groups[1].Value).ToList();
            // During the tab tour, each ad unit is requested at most once.
            Assert.Equal(requests.Distinct().Count(), requests.Count);

            var banner = (Android.Gms.Ads.AdView)Screen.GetRenderer(pitchAd).Control;
            // Calls the listener as if the user had opened the advert.
            banner.AdListener.OnAdOpened();
            AndroidApp.SelectTab<TonePage>();
            AndroidApp.SelectTab<PitchPage>();
            // After the next visit the renderer shows a TextView, the in-house advert, instead of
            // a banner.
            AndroidApp.WaitFor(() => Screen.GetRenderer(pitchAd).Control is Android.Widget.TextView);
            var inHouse = (Android.Widget.TextView)Screen.GetRenderer(pitchAd).Control;
            Assert.Equal(Resources.Advert_Purchase1, inHouse.Text);

            // Clicking the in-house advert opens the purchase prompt.
            AndroidApp.OnMain(() => inHouse.PerformClick());
            AndroidApp.WaitFor(() => Screen.CurrentPage is PurchasePromptPage);
        }
    }
}
