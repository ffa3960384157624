/*
 * Covers the app's start-up and activity lifecycle in the simulated Android host. One test checks
 * that a normal start reaches the pitch tab and measures a 220 Hz voice. Another checks that a
 * denied microphone permission keeps the init page until the user retries. A third drives pause,
 * stop, start, resume and destroy and checks the speakerphone and the data service status. The
 * ANDROID_MIC_PERMISSION and ANDROID_MIC_WAV environment variables steer the fake microphone
 * between steps.
 */
using System;
using VoiceTools.Core;
using VoiceTools.Core.Properties;
using VoiceTools.Core.Services;
using VoiceTools.Core.Services.Interfaces;
using VoiceTools.Core.ViewModels;
using VoiceTools.Core.Views;
using VoiceTools.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace VoiceTools.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsToTheTabsWithThePitchTabShowingThePitchHeard()
        {
            using var app = AndroidApp.Start(Audio.Voice(220));

            Assert.IsType<MainPageAndroid>(Application.Current.MainPage);
            Assert.IsType<PitchPage>(Screen.CurrentPage);
            var data = Ioc.Resolve<IDataService>();
            AndroidApp.WaitFor(() => data.SnapShots_Pitch.AverageOverLast(2000) > 0);
            // The pitch averaged over the last 2000 must be within 10 of the 220 Hz voice fed in.
            Assert.InRange(data.SnapShots_Pitch.AverageOverLast(2000), 210, 230);
        }

        [Fact]
        public void DeniedMicrophoneShowsGrantPermissionWhichTriesAgain()
        {
            // Set before start so that the permission check during initialisation sees a denial.
            Environment.SetEnvironmentVariable("ANDROID_MIC_PERMISSION", "denied");
            try
            {
                using var app = AndroidApp.Start(waitForTabs: false);
                // Read on the main thread because it touches Application.Current.MainPage.
                var init = (InitViewModel)AndroidApp.OnMain(() => Application.Current.MainPage.BindingContext);
                AndroidApp.WaitFor(() => init.PrimaryButton_Visible);
                Assert.Equal(Resources.Init_UI_GrantPermission, init.PrimaryButton_Text);
                Assert.StartsWith(Resources.Init_CheckMicrophone, init.Text);
                Assert.IsType<InitPage>(Application.Current.MainPage);

                // Clearing the variable lets the retry succeed, so the grant button must move on
                // to the tabbed main page.
                Environment.SetEnvironmentVariable("ANDROID_MIC_PERMISSION", null);
                AndroidApp.OnMain(() => init.PrimaryButton_Command.Execute(null));
                AndroidApp.WaitFor(() => Application.Current.MainPage is MainPageAndroid);
            }
            finally
            {
                // Environment variables are process-wide, so the denial is cleared even when an
                // assertion fails, which keeps it from reaching later starts.
                Environment.SetEnvironmentVariable("ANDROID_MIC_PERMISSION", null);
            }
        }

        [Fact]
        public void PauseStopAndDestroyCloseTheAudioAndSleepAndResumeTheDataService()
        {
            // Not in a using block, because the app is disposed before PerformDestroy, which still
            // needs app.Activity.
            var app = AndroidApp.Start(Audio.Voice(220));
            var data = Ioc.Resolve<IDataService>();
            var device = (Android.Media.AudioManager)MainActivity.Context.GetSystemService(Android.Content.Context.AudioService);
            // The speakerphone being on is part of the listening state, which lets the test check
            // that pausing turns it off.
            AndroidApp.WaitFor(() => data.Status == DataService.DataAnalyseStatusEnum.Listening && device.SpeakerphoneOn);

            AndroidApp.OnMain(app.Activity.PerformPause);
            Assert.False(device.SpeakerphoneOn);
            AndroidApp.OnMain(app.Activity.PerformStop);
            // Stop takes the data service down to None, and start plus resume must bring it back
            // to Listening.
            Assert.Equal(DataService.DataAnalyseStatusEnum.None, data.Status);

            AndroidApp.OnMain(app.Activity.PerformStart);
            AndroidApp.OnMain(app.Activity.PerformResume);
            AndroidApp.WaitFor(() => data.Status == DataService.DataAnalyseStatusEnum.Listening);

            // A microphone that cannot start on one resume works again on the next.
            var wav = Environment.GetEnvironmentVariable("ANDROID_MIC_WAV");
            AndroidApp.OnMain(app.Activity.PerformPause);
            AndroidApp.OnMain(app.Activity.PerformStop);
            // Pointing at a file that does not exist makes the next resume fail to open the
            // microphone, which gives the Failed status.
            Environment.SetEnvironmentVariable("ANDROID_MIC_WAV", wav + ".missing");
            AndroidApp.OnMain(app.Activity.PerformStart);
            AndroidApp.OnMain(app.Activity.PerformResume);
            AndroidApp.WaitFor(() => data.Status == DataService.DataAnalyseStatusEnum.Failed);
            AndroidApp.OnMain(app.Activity.PerformPause);
            AndroidApp.OnMain(app.Activity.PerformStop);
            // Restoring the original path before the next start and resume shows that a later
            // resume recovers from a failed start.
            Environment.SetEnvironmentVariable("ANDROID_MIC_WAV", wav);
            AndroidApp.OnMain(app.Activity.PerformStart);
            AndroidApp.OnMain(app.Activity.PerformResume);
            AndroidApp.WaitFor(() => data.Status == DataService.DataAnalyseStatusEnum.Listening);

            app.Dispose();
            // Destroy, run after dispose, must still leave the speakerphone off.
            AndroidApp.OnMain(app.Activity.PerformDestroy);
            Assert.False(device.SpeakerphoneOn);
        }
    }
}
