/*
 * Tests the live tabs (pitch, tone, volume, statistics and replay) in a running app fed a
 * generated WAV as its microphone. Results are read from IDataService snapshots, the tab view
 * models and the speaker WAV. Most steps wait for a state with AndroidApp.WaitFor, then sleep a
 * fixed time so averages over the last one or two seconds have filled.
 */
using System.IO;
using System.Linq;
using System.Threading;
using VoiceTools.Core;
using VoiceTools.Core.Controls;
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
    public class LiveTabTests
    {
        [Fact]
        public void SilenceGivesNoPitch()
        {
            // Start with no file passes a null microphone WAV; this test expects silence from it.
            using var app = AndroidApp.Start();
            var data = Ioc.Resolve<IDataService>();
            AndroidApp.WaitFor(() => data.Status == DataService.DataAnalyseStatusEnum.Listening);
            Thread.Sleep(1500);
            // An average of 0 over the last 2 s means no pitch was reported.
            Assert.Equal(0, data.SnapShots_Pitch.AverageOverLast(2000));
        }

        [Fact]
        public void HoldingANoteButtonPlaysItsToneAndShowsItsNote()
        {
            // 130.813 Hz is C3, the note the tab should show once the A3 button is released.
            using var app = AndroidApp.Start(Audio.Voice(130.813));
            var page = AndroidApp.SelectTab<TonePage>();
            var model = (ToneViewModel)page.BindingContext;
            var a3 = AndroidApp.Find<Button>(page, b => b.Text == "A3");

            // While A3 is held the tab shows the played tone, 220 Hz; after release it shows the
            // heard C3, rounded to 131Hz.
            AndroidApp.OnMain(() => ((IButtonController)a3).SendPressed());
            AndroidApp.WaitFor(() => model.ToneDetail == "(A3)");
            Assert.Equal("220Hz", model.Tone);
            Thread.Sleep(500);
            AndroidApp.OnMain(() => ((IButtonController)a3).SendReleased());
            AndroidApp.WaitFor(() => model.ToneDetail == "(C3)");
            Assert.Equal("131Hz", model.Tone);

            var (played, rate) = Audio.Read(app.SpeakerWav);
            // The Goertzel power at 220 Hz must be over 20 times that at 246.9 Hz, so the speaker
            // played A3 and not the next note.
            Assert.True(Audio.Power(played, rate, 220) > 20 * Audio.Power(played, rate, 246.9));

            // Leaving the tab stops its advert.
            var advert = AndroidApp.Find<AdView>(page);
            // The advert is active while its tab shows and inactive after switching tab.
            Assert.True(advert.Active);
            AndroidApp.SelectTab<VolumePage>();
            Assert.False(advert.Active);
        }

        [Fact]
        public void VolumeTabShowsTheLevelHeardInDecibels()
        {
            using var app = AndroidApp.Start(Audio.Voice(220, level: 8000));
            AndroidApp.SelectTab<VolumePage>();
            var data = Ioc.Resolve<IDataService>();
            // Waits for the first volume, then a further second so the 1 s average covers only the
            // voice.
            AndroidApp.WaitFor(() => data.SnapShots_Volume.AverageOverLast(1000) > 0);
            Thread.Sleep(1000);
            // Mean square of the voice: 8000^2 x (1 + 0.5^2 + 0.3^2) / 2, i.e. 76.3 dB.
            Assert.InRange(data.SnapShots_Volume.AverageOverLast(1000), 75.3f, 77.3f);
        }

        [Fact]
        public void StatisticsShowWhatIsHeardAndResetAndPauseWork()
        {
            using var app = AndroidApp.Start(Audio.Voice(220));
            var page = AndroidApp.SelectTab<StatisticsPage>();
            var model = (StatisticsViewModel)page.BindingContext;
            // Pitch_Median is an empty string until data arrives.
            AndroidApp.WaitFor(() => model.Pitch_Median != "");
            Assert.InRange(float.Parse(model.Pitch_Median.Replace("Hz", "")), 215, 225);
            // Volume text carries a lowercase "db" suffix.
            Assert.InRange(float.Parse(model.Volume_Median.Replace("db", "")), 75, 78);

            // Pausing switches the button text to Continue; after the reset, 1.5 s of paused
            // listening must leave the median empty.
            AndroidApp.OnMain(() => model.CommandPauseContinue.Execute(null));
            Assert.Equal(Resources.Statistics_Continue, model.PauseContinueText);
            AndroidApp.OnMain(() => model.CommandReset.Execute(null));
            Thread.Sleep(1500);
            Assert.Equal("", model.Pitch_Median);

            // Continuing restores the Pause text and the median fills again.
            AndroidApp.OnMain(() => model.CommandPauseContinue.Execute(null));
            Assert.Equal(Resources.Statistics_Pause, model.PauseContinueText);
            AndroidApp.WaitFor(() => model.Pitch_Median != "");
        }

        [Fact]
        public void ReplayPlaysWhatWasHeardAndASecondTapStopsIt()
        {
            using var app = AndroidApp.Start(Audio.Voice(220));
            var data = Ioc.Resolve<IDataService>();
            // Two seconds of listening gives the replay something to play.
            Thread.Sleep(2000);
            // Picks the replay image as the one that has a gesture and carries the replay help
            // text.
            var replay = AndroidApp.Find<Image>(Screen.CurrentPage, i => i.GestureRecognizers.Count > 0 && HelpContainer.GetHelpText(i) == Resources.Help_Replay);

            AndroidApp.Tap(replay);
            AndroidApp.WaitFor(() => data.Status == DataService.DataAnalyseStatusEnum.Replaying);
            Thread.Sleep(1000);
            AndroidApp.Tap(replay);
            AndroidApp.WaitFor(() => data.Status == DataService.DataAnalyseStatusEnum.Listening);

            var (played, rate) = Audio.Read(app.SpeakerWav);
            // The speaker WAV must hold between half a second and three seconds of samples.
            Assert.InRange(played.Length, rate / 2, rate * 3);
            Assert.True(Audio.Power(played, rate, 220) > 20 * Audio.Power(played, rate, 300));

            // A replay cut short by a tab that stops the live data leaves it stopped.
            Thread.Sleep(500);
            AndroidApp.Tap(replay);
            AndroidApp.WaitFor(() => data.Status == DataService.DataAnalyseStatusEnum.Replaying);
            // The analyse tab stops live data, so an interrupted replay must end at None and not
            // return to Listening.
            AndroidApp.SelectTab<AnalysePage>();
            Thread.Sleep(500);
            Assert.Equal(DataService.DataAnalyseStatusEnum.None, data.Status);
        }

        [Fact]
        public void ReplayWithTheVolumeAtZeroShowsTheAlert()
        {
            using var app = AndroidApp.Start(Audio.Voice(220));
            // Mutes the music stream; the finally block sets it back to 10 even when an assertion
            // fails.
            var device = (Android.Media.AudioManager)MainActivity.Context.GetSystemService(Android.Content.Context.AudioService);
            device.SetStreamVolume(Android.Media.Stream.Music, 0, 0);
            try
            {
                var data = Ioc.Resolve<IDataService>();
                AndroidApp.WaitFor(() => data.Status == DataService.DataAnalyseStatusEnum.Listening);
                AndroidApp.OnMain(() => ((CommonViewModel)Screen.CurrentPage.BindingContext).ReplayButton_Command.Execute(null));
                AndroidApp.WaitFor(() => Screen.Alerts.LastOrDefault() == Resources.General_VolumeIsZero_Title);
                // The replay never starts, so the status stays Listening.
                Assert.Equal(DataService.DataAnalyseStatusEnum.Listening, data.Status);
            }
            finally
            {
                device.SetStreamVolume(Android.Media.Stream.Music, 10, 0);
            }
        }

        [Fact]
        public void TheSentenceBarGivesAnotherPhraseOnTap()
        {
            using var app = AndroidApp.Start(Audio.Voice(220));
            // Limits phrases to the two custom ones, so any tap result must be one of them.
            Ioc.Resolve<ISettingsService>().Phrases_UseAdvancedPhrases = false;
            Ioc.Resolve<ISettingsService>().Phrases_CustomPhrases = "First phrase\nSecond phrase";
            var sentence = AndroidApp.Find<AutoSizeTwoLineLabel>(Screen.CurrentPage);

            AndroidApp.Tap(sentence);
            Assert.Contains(AndroidApp.OnMain(() => sentence.Text), new[] { "First phrase", "Second phrase" });
        }
    }
}
