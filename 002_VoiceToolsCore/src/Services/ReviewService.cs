/*
 * Decides when to ask the user for a store review, using counters kept in Preferences: distinct
 * UTC days the app was opened, successful events and the date of the last prompt. A change of app
 * version zeroes the counters once per instance. RecordSuccessfulEvent raises the event count in
 * the background, and PromptForReviewIfAppropriateAsync checks the thresholds in order before
 * showing an alert on the main thread. Any failure is reported to analytics and the counters are
 * reset.
 */
using System;
using System.Threading.Tasks;
using VoiceTools.Core.Services.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VoiceTools.Core.Services
{
    public class ReviewService : IReviewService
    {
        public const string APP_ID_ANDROID = "YOUR_ANDROID_APP_ID";
        public const string APP_ID_IOS = "YOUR_IOS_APP_ID";

        public const string SETTING_LASTREVIEWDATE = "Review_LastReviewDate";
        public const string SETTING_LASTOPENDATE = "Review_LastOpenDate";
        public const string SETTING_UNIQUEDAYCOUNT = "Review_UniqueDayCount";
        public const string SETTING_EVENTCOUNT = "Review_EventCount";
        public const string SETTING_VERSION = "Review_Version";

        /// <summary>
        /// The thresholds are at least 4 distinct days, at least 10 events, and 365 days since the
        /// last prompt.
        /// </summary>
        public const int THRESHOLD_UNIQUEDAYCOUNT = 4;
        public const int THRESHOLD_EVENTCOUNT = 10;
        public const int THRESHOLD_LASTREVIEWDATE = 365;

        /// <summary>
        /// Makes the version comparison run once per instance rather than on every prompt check.
        /// </summary>
        private bool _versionCheck = false;

        private IAnalyticsService _analyticsService;

        /// <summary>
        /// Time of the last check by this instance, held only in memory; MinValue lets the first
        /// call through.
        /// </summary>
        public DateTime _shownDate = DateTime.MinValue;


        public ReviewService(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
        }

        public async Task PromptForReviewIfAppropriateAsync()
        {
            try
            {

                // Init settings if upgradeb to this version
                if (!_versionCheck)
                {
                    var currentVersion = _analyticsService.GetAppVersion();
                    var version = Preferences.Get(SETTING_VERSION, "?");
                    // A missing stored version reads as "?", so the first run also resets the
                    // counters and saves the version.
                    if (currentVersion != version)
                    {
                        // Storing MinValue as the last open date makes the next check count the
                        // current day.
                        Preferences.Set(SETTING_LASTOPENDATE, DateTime.MinValue);
                        Preferences.Set(SETTING_UNIQUEDAYCOUNT, 0);
                        Preferences.Set(SETTING_EVENTCOUNT, 0);
                        Preferences.Set(SETTING_VERSION, currentVersion);
                    }
                    _versionCheck = true;
                }

                // Don't check twice a day
                if (_shownDate.AddDays(1)>DateTime.UtcNow)
                {
                    return;
                }
                // Set before any threshold is tested, so a call that exits early still blocks
                // further checks for 24 hours.
                _shownDate = DateTime.UtcNow;

                // Get Settings
                var uniqueDayCount = Preferences.Get(SETTING_UNIQUEDAYCOUNT, 0);
                var eventCount = Preferences.Get(SETTING_EVENTCOUNT, 0);

                // Increate day count if required
                if (Preferences.Get(SETTING_LASTOPENDATE, DateTime.UtcNow) < DateTime.UtcNow.Date)
                {
                    // Reached only when the stored open time falls before today's UTC midnight.
                    // When no value is stored, the default of now never passes, so no day is
                    // counted.
                    uniqueDayCount += 1;
                    Preferences.Set(SETTING_LASTOPENDATE, DateTime.UtcNow);
                    Preferences.Set(SETTING_UNIQUEDAYCOUNT, uniqueDayCount);
                }

                // If requirement to launch app not met exit
                if (uniqueDayCount < THRESHOLD_UNIQUEDAYCOUNT)
                {
                    return;
                }

                // If requirement of successful events not met exit
                if (eventCount < THRESHOLD_EVENTCOUNT)
                {
                    return;
                }

                // Limit chances of bugging user to 50%

                if (DateTime.UtcNow.DayOfYear % 2 != 0)
                {
                    // Exits on odd day-of-year numbers, so a prompt can only follow on even ones.
                    return;
                }

                await MainThread.InvokeOnMainThreadAsync(async () => {
                    // If doen't meet time limit exit
                    if (Preferences.Get(SETTING_LASTREVIEWDATE, DateTime.MinValue).AddDays(THRESHOLD_LASTREVIEWDATE) > DateTime.UtcNow)
                    {
                        return;
                    }
                    // Saved before the alert appears, so declining the prompt also starts the
                    // 365-day wait.
                    Preferences.Set(SETTING_LASTREVIEWDATE, DateTime.UtcNow);
                    bool alertResult = false;
                    await MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        alertResult = await Application.Current.MainPage.DisplayAlert(
                           Properties.Resources.Review_Prompt_Title,
                            Properties.Resources.Review_Prompt_Message,
                            Properties.Resources.Review_Prompt_Accept,
                            Properties.Resources.Review_Prompt_Cancel);
                    });
                    if (alertResult)
                    {
                        // Ask for review
                        await MainThread.InvokeOnMainThreadAsync(async () => {
                            // Any platform other than iOS falls back to the Android ID here.
                            if (Device.RuntimePlatform == Device.iOS)
                            {
                                Plugin.StoreReview.CrossStoreReview.Current.OpenStoreReviewPage(APP_ID_IOS);
                            }
                            else
                            {
                                Plugin.StoreReview.CrossStoreReview.Current.OpenStoreReviewPage(APP_ID_ANDROID);
                            }
                        });
                    }
                });

            }
            catch (Exception ex)
            {
                // Zeroing the counters restarts the day and event counting after a failure.
                _analyticsService.TrackError(ex);
                // If there is some weird error, reset state incase user would never get request after an error
                try
                {
                    Preferences.Set(SETTING_LASTOPENDATE, DateTime.MinValue);
                    Preferences.Set(SETTING_UNIQUEDAYCOUNT, 0);
                    Preferences.Set(SETTING_EVENTCOUNT, 0);
                }
                catch { }//if that fails there is nothing we can do

            }
        }


        public void OpenUpdatePage()
        {
            // The returned task is not awaited, so the call returns before the store opens.
            // Platforms other than iOS and Android do nothing.
            MainThread.InvokeOnMainThreadAsync(() => {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    Plugin.StoreReview.CrossStoreReview.Current.OpenStoreListing(APP_ID_IOS);
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    Plugin.StoreReview.CrossStoreReview.Current.OpenStoreListing(APP_ID_ANDROID);
                }
            });
        }

        public void OpenReviewPage()
        {
            MainThread.InvokeOnMainThreadAsync(() => {

                if (Device.RuntimePlatform == Device.iOS)
                {
                    Plugin.StoreReview.CrossStoreReview.Current.OpenStoreReviewPage(APP_ID_IOS);
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    Plugin.StoreReview.CrossStoreReview.Current.OpenStoreReviewPage(APP_ID_ANDROID);
                }
            });
        }
        /// <summary>
        /// The read-increment-write runs on a pool thread, and exceptions go to analytics, not to
        /// the caller.
        /// </summary>
        public void RecordSuccessfulEvent()
        {
            // Defer to task so it doesn't block
            Task.Run(() => 
            {
                try
                {
                    // One event at a time, so none is lost between reading and saving the count.
                    lock (this)
                    {
                        // Get Current count
                        var eventCount = Preferences.Get(SETTING_EVENTCOUNT, 0);
                        // Increment
                        eventCount += 1;
                        // Save back
                        Preferences.Set(SETTING_EVENTCOUNT, eventCount);
                    }
                }
                catch (Exception ex)
                {
                    _analyticsService.TrackError(ex);
                }
            });
        }
        }
}
