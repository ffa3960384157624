/*
 * Keeps track of whether the user owns the ad-removal purchase, and uses the in-app billing plugin
 * to buy it, restore it, re-verify it and read localized prices. The shared state is
 * RemoveAdverts. The constructor seeds it from Preferences. The background SilentCheck clears it
 * when the store no longer reports the purchase, and the purchase and restore paths set it and
 * persist it. Each billing helper connects, runs one store call and disconnects in its finally
 * block, so no connection is shared between calls, and failures become null or false. A purchase
 * prompt is shown only after several time-based gates pass, and the region or currency then
 * decides which of two modal pages is pushed.
 */
using Plugin.InAppBilling;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using VoiceTools.Core.ViewModels;
using VoiceTools.Core.Services.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;
using VoiceTools.Core.Views;
using System.Threading;

namespace VoiceTools.Core.Services
{
    public class PurchaseService : IPurchaseService
    {
        /// <summary>
        /// Preference keys. The yearly key is only read, in the constructor, where it is treated as
        /// an expiry date rather than a flag.
        /// </summary>
        public const string SETTING_REMOVE_ADVERTS = "Purchase_Remove_Adverts";
        public const string SETTING_REMOVE_ADVERTS_YEARLY = "Purchase_Remove_Adverts_Yearly";
        public const string SETTING_LAST_CHECK = "Purchase_Check";

        private string _removeadverts_price;
        private string _removeadverts_price_yearly;
        /// <summary>
        /// Starts at MinValue so the first PopulatePrices call always goes to the store.
        /// </summary>
        private DateTime _price_Checked = DateTime.MinValue;
        /// <summary>
        /// Held in memory only, so the six-hour throttle in PromptForPurchaseIfAppropriateAsync
        /// starts again for each new instance.
        /// </summary>
        private DateTime _lastCheckPurchasePrompt = DateTime.MinValue;
        public const string PURCHASEPROMPT_FIRSTOPEN = "PurchasePrompt_FirstOpen";
        public const string PURCHASEPROMPT_LASTSHOWN = "PurchasePrompt_LastShown";
        public const string PURCHASEPROMPT_LASTOPENDATE = "Review_LastOpenDate";
        public const string PURCHASEPROMPT_UNIQUEDAYCOUNT = "Review_UniqueDayCount";
        public const string SETTING_ADMOB_PERSONALISED = "ADMob_Personalised";
        public const int PURCHASEPROMPTTHRESHOLD_UNIQUEDAYCOUNT = 3;
        public const int PURCHASEPROMPTTHRESHOLD_LASTREVIEWDATE = 365;

        /// <summary>
        /// Two-letter region codes matched against RegionInfo.CurrentRegion in
        /// PromptForPurchaseAsync to choose between the two prompt pages.
        /// </summary>
        private string[] _EUCountryCodes = 
                {  "AL","AD","AM","AT","BY","BE","BA","BG","CH"
                    ,"CY","CZ","DE","DK","EE","ES","FO","FI","FR"
                    ,"GB","GE","GI","GR","HU","HR","IE","IS","IT","LT"
                    ,"LU","LV","MC","MK","MT","NO","NL","PL","PT","RO"
                    ,"RU","SE","SI","SK","SM","TR","UA","VA" };


        public PurchaseService()
        {
            // Ads count as removed if the lifetime flag is set or the stored yearly expiry is
            // still in the future; a stored expiry of yesterday gives false unless the lifetime
            // flag is true.
            RemoveAdverts = Preferences.Get(SETTING_REMOVE_ADVERTS, false) || Preferences.Get(SETTING_REMOVE_ADVERTS_YEARLY, DateTime.MinValue) > DateTime.UtcNow;
        }

        /// <summary>
        /// Runs the background re-verification only for users already marked ad-free, and at most
        /// once every 30 days.
        /// </summary>
        public void SilentCheckMonthly()
        {
            if (RemoveAdverts)
            {
                DateTime lastCheck = Preferences.Get(SETTING_LAST_CHECK, DateTime.MinValue);
                // A missing timestamp reads as MinValue, so the difference is huge and the first
                // call after a purchase without a stored check date always verifies.
                if ((DateTime.UtcNow.Subtract(lastCheck).TotalDays > 30))
                {
                    SilentCheck();
                }
            }
        }

        /// <summary>
        /// Can only downgrade the flag: it is never set to true here, so there is nothing to check
        /// when it is already false.
        /// </summary>
        public void SilentCheck()
        {
            if (RemoveAdverts == false)
                return;
            // Queued on the thread pool so the caller returns at once; the work waits ten seconds
            // before connecting to billing.
            ThreadPool.QueueUserWorkItem(async o =>
            {
                await Task.Delay(10000);
                var billing = CrossInAppBilling.Current;
                try
                {
                    var connected = await billing.ConnectAsync();
                    if (connected == false)
                    {
                        return;
                    }

                    //try to restore purchases
                    var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);
                    // A null result is treated as no data: the flag and the last-check time are
                    // left alone, so SilentCheckMonthly tries again on its next call.
                    if (purchases == null)
                    {
                        return;
                    }

                    // PaymentPending and Restored count as owning the item, just as a completed
                    // purchase does.
                    var removeadvert = purchases.Any(p => p.ProductId == "remove_adverts" &&
                        (p.State == PurchaseState.PurchasedSuccessfully || p.State == PurchaseState.Restored || p.State == PurchaseState.PaymentPending));

                    if (removeadvert == false)
                    {
                        Preferences.Set(SETTING_REMOVE_ADVERTS, false);
                        RemoveAdverts = false;
                    }
                    // The timestamp is written only after a successful query, whether or not the
                    // flag was cleared.
                    Preferences.Set(SETTING_LAST_CHECK, DateTime.UtcNow);
                }
                catch (Exception ex)
                {
                    // Exceptions are swallowed without writing the timestamp, so a failed check is
                    // retried on the next monthly call.
                    return;
                }
                finally
                {
                    //disconnect from billing service
                    await billing.DisconnectAsync();
                }
            });
        }

        /// <summary>
        /// Asks the store for existing in-app purchases, acknowledges any owned remove_adverts
        /// purchase that is not yet acknowledged, sets the flag and reports the outcome in alerts.
        /// Every path stores a diagnostic trail in Preferences.
        /// </summary>
        public async Task RestoreAsync()
        {

            // The trail grows step by step, for example "01 remove_adverts-Restored-<yyyy-MM-dd
            // HH:mm>," after a connect, a query and one purchase; a failed connect leaves
            // "0-FailedConnection".
            string diagnostics = "";
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();
                diagnostics += "0";
                if (connected == false)
                {
                    diagnostics += "-FailedConnection";
                    await MainThread.InvokeOnMainThreadAsync(async () => await Application.Current.MainPage.DisplayAlert(Properties.Resources.Purchase_RestoreFailed_Title, Properties.Resources.Purchase_RestoreFailed_Message + " - Connection", Properties.Resources.Purchase_RestoreFailed_Cancel));
                    return;
                }

                //try to restore purchase
                var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);
                diagnostics += "1 ";
                if (purchases == null)
                {
                    diagnostics += "NULL";
                    await MainThread.InvokeOnMainThreadAsync(async () => await Application.Current.MainPage.DisplayAlert(Properties.Resources.Purchase_RestoreFailed_Title, Properties.Resources.Purchase_RestoreFailed_Message + " - Null", Properties.Resources.Purchase_RestoreFailed_Cancel));
                    return;
                }
                else foreach (var p in purchases)
                {
                    diagnostics += $"{p.ProductId}-{p.State}-{p.TransactionDateUtc.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)},";
                    //acknowledge the puchase 

                    if (p.ProductId == "remove_adverts")  // Play Store
                    {
                        if (p.State == PurchaseState.PurchasedSuccessfully || p.State == PurchaseState.Restored || p.State == PurchaseState.PaymentPending)
                        {
                            // Purchases already acknowledged skip the store call; if
                            // acknowledgement returns false, the flag stays unset and no success
                            // alert is shown.
                            var acknowledged = p.IsAcknowledged;
                            if (acknowledged == false)
                                acknowledged = await billing.AcknowledgePurchaseAsync(p.PurchaseToken);
                            if (acknowledged)
                            {
                                RemoveAdverts = true;
                                Preferences.Set(SETTING_REMOVE_ADVERTS, true);
                                // The success alert runs once for each qualifying purchase in the
                                // list.
                                await MainThread.InvokeOnMainThreadAsync(async () => await Application.Current.MainPage.DisplayAlert(Properties.Resources.Purchase_Success_Title, Properties.Resources.Purchase_Success_Message, Properties.Resources.Purchase_Success_Cancel));
                            }
                        }
                    }
                }

                // An empty purchase list only adds text to the trail; the nothing-to-restore alert
                // below covers the user.
                if (purchases?.Any() == false)
                    diagnostics += "No purchases found";

                // The check reads the current flag, so a user already marked ad-free from stored
                // preferences sees no alert even when the store returned nothing.
                if (RemoveAdverts == false)
                    await MainThread.InvokeOnMainThreadAsync(async () => await Application.Current.MainPage.DisplayAlert(Properties.Resources.Purchase_NothingToRestore_Title, Properties.Resources.Purchase_NothingToRestore_Message, Properties.Resources.Purchase_NothingToRestore_Cancel));
            }
            catch (Exception ex)
            {
                diagnostics += "Error:" + ex.Message;
                await MainThread.InvokeOnMainThreadAsync(async () => await Application.Current.MainPage.DisplayAlert(Properties.Resources.Purchase_RestoreFailed_Title, Properties.Resources.Purchase_RestoreFailed_Message, Properties.Resources.Purchase_RestoreFailed_Cancel));
            }
            finally
            {
                //disconnect from billing service
                await billing.DisconnectAsync();
                // Written in finally so the trail is kept on success, failure and exception alike,
                // and each restore overwrites the previous one.
                Preferences.Set("Diagnostics_Restore", diagnostics);
            }
        }

        /// <summary>
        /// Written both from the thread-pool work in SilentCheck and from the purchase and restore
        /// paths.
        /// </summary>
        public bool RemoveAdverts
        {
            get; set;
        }

        /// <summary>
        /// On success this sets and persists the flag and resets the last-check time, so
        /// SilentCheckMonthly waits another 30 days. On failure nothing changes here, although
        /// PurchaseItemAsync may already have shown a pending alert.
        /// </summary>
        public async Task RemoveAdverts_PurchaseAsync()
        {
            if (await PurchaseItemAsync("remove_adverts"))
            {
                RemoveAdverts = true;
                Preferences.Set(SETTING_REMOVE_ADVERTS, true);
                Preferences.Set(SETTING_LAST_CHECK, DateTime.UtcNow);
                await MainThread.InvokeOnMainThreadAsync(async () => await Application.Current.MainPage.DisplayAlert(Properties.Resources.Purchase_Success_Title, Properties.Resources.Purchase_Success_Message, Properties.Resources.Purchase_Success_Cancel));
            }
       }

        /// <summary>
        /// Both price getters go through PopulatePrices, which refreshes the yearly and lifetime
        /// prices together.
        /// </summary>
        public async Task<string> RemoveAdverts_Price_YearlyAsync()
        {
            await PopulatePrices();
            return _removeadverts_price_yearly;
        }
        public async Task<string> RemoveAdverts_PriceAsync()
        {
            await PopulatePrices();
            return _removeadverts_price;
        }

        public async Task PopulatePrices()
        {
            // Refreshes when the cache is more than a day old or the lifetime price is null. A
            // failed lifetime lookup is therefore retried on the next call, but a null yearly
            // price alone waits until the day has passed.
            if ((DateTime.UtcNow.Subtract(_price_Checked).TotalDays > 1) || (_removeadverts_price == null))
            {
                _removeadverts_price_yearly = await GetSubscriptionPrice("remove_adverts_yearly");
                _removeadverts_price = await GetItemPurchasePrice("remove_adverts");
                // The time is recorded even when both lookups returned null.
                _price_Checked = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Returns the localized price of the first matching subscription product, or null when
        /// there is no connection, no match or an exception.
        /// </summary>
        private async Task<string> GetSubscriptionPrice(string subscriptionId)
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();
                if (connected == false)
                {
                    return null;
                }

                var items = await billing.GetProductInfoAsync(ItemType.Subscription, new string[] { subscriptionId });
                var item = items.Where(m => m.ProductId == subscriptionId);
                foreach (var i in item)
                {
                    return i.LocalizedPrice;
                }
                return null;
            }
            catch (Exception ex)
            {
                return null; ;
            }
            finally
            {
                //disconnect from billing service
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Returns the transaction time of the first purchase of the subscription in the
        /// PurchasedSuccessfully state; unlike the in-app checks, Restored and PaymentPending do
        /// not count. Null covers no connection, no data, no match and errors.
        /// </summary>
        private async Task<DateTime?> WasSubscriptionPurchasedAndActiveAsync(string subscriptionId)
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();
                if (connected == false)
                {
                    return null;
                }

                //check purchases
                var purchases = await billing.GetPurchasesAsync(ItemType.Subscription);
                if (purchases == null)
                {
                    return null; // No Data 
                }
                var purchase = purchases.Where(p => p.ProductId == subscriptionId && p.State==PurchaseState.PurchasedSuccessfully);
                foreach (var p in purchase)
                {
                    return p.TransactionDateUtc;
                }
                return null;
            }
            catch (Exception ex)
            {
                return null; ;
            }
            finally
            {
                //disconnect from billing service
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Buys a subscription and always calls acknowledge for a qualifying state, so the result
        /// is true only when acknowledgement succeeds; a null result or any other state gives
        /// false.
        /// </summary>
        private async Task<bool> PurchaseSubscriptionAsync(string subscriptionId)
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();
                if (connected == false)
                {
                    return false;
                }

                //purchase requested subscription
                var purchase = await billing.PurchaseAsync(subscriptionId, ItemType.Subscription);

                //possibility that a null came through.
                if (purchase == null)
                {
                    return false;
                }
                else if ((purchase.State == PurchaseState.PurchasedSuccessfully) || (purchase.State == PurchaseState.Restored) || (purchase.State == PurchaseState.PaymentPending))
                {
                    //verify purchase!
                    var acknowledged = await billing.AcknowledgePurchaseAsync(purchase.PurchaseToken);
                    return (acknowledged);
                }
                return false;
            }
            catch (Exception ex)
            {
                // On an exception the stored ownership is re-verified in the background, which
                // does nothing unless the flag is already true.
                SilentCheck();
                return false;
            }
            finally
            {
                //disconnect from billing service
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Same pattern as GetSubscriptionPrice, but it queries the in-app product catalogue.
        /// </summary>
        private async Task<string> GetItemPurchasePrice(string productId)
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();
                if (connected == false)
                {
                    return null;
                }

                var items = await billing.GetProductInfoAsync(ItemType.InAppPurchase, new string[] { productId });
                var item = items.Where(m => m.ProductId == productId);
                foreach (var i in item)
                {
                    return i.LocalizedPrice;
                }
                return null;
            }
            catch (Exception ex)
            {
                return null; ;
            }
            finally
            {
                //disconnect from billing service
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Three-way result: true or false when the store answered, null when ownership could not
        /// be determined.
        /// </summary>
        private async Task<bool?> WasItemPurchasedAsync(string productId)
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();
                if (connected == false)
                {
                    return null;
                }

                //check purchases
                var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);
                if (purchases == null)
                {
                    return null; // No Data 
                }
                // Any purchase with the id counts, whatever its state.
                return purchases.Any(p => p.ProductId == productId);
            }
            catch (Exception ex)
            {
                return null; ;
            }
            finally
            {
                //disconnect from billing service
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Buys an in-app item and returns true only for an owned, acknowledged purchase. Progress
        /// markers go into a trail, for example "012
        /// remove_adverts-PurchasedSuccessfully-&lt;time&gt;" on success, or just "0" when the
        /// connect fails.
        /// </summary>
        private async Task<bool> PurchaseItemAsync(string productId)
        {
            string diagnosics = "";
            var billing = CrossInAppBilling.Current;
            diagnosics += "0";
            try
            {
                var connected = await billing.ConnectAsync();
                if (connected == false)
                {
                    return false;
                }

                diagnosics += "1";

                //purchase requested item
                var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase);
                diagnosics += "2";

                //possibility that a null came through.
                if (purchase == null)
                {
                    diagnosics += " NULL";
                    return false;
                }
                // A Pending purchase shows an alert and then falls through to return false, so the
                // caller does not mark ads as removed.
                if (purchase.State == PurchaseState.Pending)
                {
                    await MainThread.InvokeOnMainThreadAsync(async () => await Application.Current.MainPage.DisplayAlert(Properties.Resources.Purchase_Pending_Title, Properties.Resources.Purchase_Pending_Message, Properties.Resources.Purchase_Pending_Cancel));
                }
                else if ((purchase.State == PurchaseState.PurchasedSuccessfully) || (purchase.State == PurchaseState.Restored) || (purchase.State == PurchaseState.PaymentPending))
                {
                    // The trail records the product, state and invariant-formatted time of the
                    // purchase.
                    diagnosics += $" {purchase.ProductId}-{purchase.State}-{purchase.TransactionDateUtc.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)}";

                    //verify purchase!
                    if (purchase.IsAcknowledged==false)
                        return await billing.AcknowledgePurchaseAsync(purchase.PurchaseToken);
                    else return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                diagnosics += " Error: " + ex.Message;
                // After a failure the stored ownership is re-verified in the background.
                SilentCheck();
                return false;
            }
            finally
            {
                //disconnect from billing service
                await billing.DisconnectAsync();
                // Saved in finally under its own key, separate from the restore trail, and
                // overwritten on each attempt.
                Preferences.Set("Diagnostics_Purchase", diagnosics);
            }
        }

        /// <summary>
        /// Applies gates in order: a six-hour in-memory throttle, already ad-free, the
        /// personalised-ads preference, 90 days since the last prompt, seven days since first open,
        /// and odd days of the year. Only then does it show the prompt.
        /// </summary>
        public async Task PromptForPurchaseIfAppropriateAsync()
        {
            if (DateTime.UtcNow.Subtract(_lastCheckPurchasePrompt).TotalHours < 6)
                return;
            // The time is stamped before the other checks, so a call that fails a later gate still
            // uses up the six-hour window.
            _lastCheckPurchasePrompt = DateTime.UtcNow;

            if (RemoveAdverts)
            {
                return;
            }

            if (Preferences.Get(SETTING_ADMOB_PERSONALISED, false))  // If user prefers personalised ads, then skip prompt 
            {
                return;
            }
            
            // A missing timestamp reads as MinValue, so a user who has never been prompted passes
            // this gate.
            if (DateTime.UtcNow.Subtract(Preferences.Get(PURCHASEPROMPT_LASTSHOWN, DateTime.MinValue)).TotalDays < 90)
            {
                return;
            }            

            // get first open date, or set it if not yet recorded
            DateTime firstOpenDate = Preferences.Get(PURCHASEPROMPT_FIRSTOPEN, DateTime.MinValue);
            // On the first recorded call the first-open time becomes now, and the seven-day check
            // below then returns.
            if (firstOpenDate==DateTime.MinValue)           
            {
                firstOpenDate = DateTime.UtcNow;
                Preferences.Set(PURCHASEPROMPT_FIRSTOPEN,DateTime.UtcNow);
            }


            // Only prompt after the first week
            if (DateTime.UtcNow.Subtract(firstOpenDate).TotalDays < 7)
            {
                return;
            }


            // Day 33 passes and day 34 is skipped; day 365 and the following day 1 are both odd.
            if (DateTime.UtcNow.DayOfYear % 2 != 1)  // only on odd days of the year
            {
                return;
            }

            await PromptForPurchaseAsync();
        }

        /// <summary>
        /// Shows the purchase prompt modally after its view model loads, choosing the page by
        /// region or currency; a failed Load returns before the shown time is recorded.
        /// </summary>
        public async Task PromptForPurchaseAsync()
        {
            var viewmodel = Ioc.Resolve<PurchasePromptViewModel>();
            var loaded = await viewmodel.Load();
            if (loaded == false)
                return;

            ContentPage page;

            // The alternative page is used when the region code is in the list, or when the
            // lifetime price text contains €, £ or "EUR", whatever the device region.
            if (_EUCountryCodes.Contains(RegionInfo.CurrentRegion.TwoLetterISORegionName) ||
                viewmodel.LifeTimeButtonText.Contains("€") ||
                viewmodel.LifeTimeButtonText.Contains("£") ||
                viewmodel.LifeTimeButtonText.Contains("EUR"))
                page = new PurchasePromptEUPage() { BindingContext = viewmodel };
            else
                page = new PurchasePromptPage() { BindingContext = viewmodel };

            // Recorded before the page is pushed, so the 90-day wait starts even if the navigation
            // then fails.
            Preferences.Set(PURCHASEPROMPT_LASTSHOWN, DateTime.UtcNow);
            await MainThread.InvokeOnMainThreadAsync(async () => await Application.Current.MainPage.Navigation.PushModalAsync(page));
        }

    }
}
