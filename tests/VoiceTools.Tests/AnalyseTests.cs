/*
 * Runs the analyse tab end to end, with a generated WAV file as the microphone. RecordAndAnalyse
 * taps the record button to start, waits until IAnalyseService reports Recording, sleeps for the
 * recording length, and taps again. It then waits for the state to return to None and returns the
 * result page's view model. All view work goes through AndroidApp.OnMain, and WaitFor polls on the
 * main thread. The first test plays the result and emails it, the second cancels a recording by
 * restarting it and by leaving the tab, and the third records silence.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VoiceTools.Core;
using VoiceTools.Core.Properties;
using VoiceTools.Core.Services;
using VoiceTools.Core.Services.Interfaces;
using VoiceTools.Core.ViewModels;
using VoiceTools.Core.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace VoiceTools.Tests
{
    public class AnalyseTests
    {
        /// <summary>
        /// Gives null when the app shows an alert instead of pushing AnalyseResultPage, because the
        /// final cast then fails.
        /// </summary>
        static AnalyseResultViewModel RecordAndAnalyse(AndroidApp app, int milliseconds)
        {
            var page = AndroidApp.SelectTab<AnalysePage>();
            var analyse = Ioc.Resolve<IAnalyseService>();
            var record = AndroidApp.Find<ImageButton>(page);
            AndroidApp.OnMain(() => ((IButtonController)record).SendClicked());
            // Waiting for Recording before sleeping makes the sleep measure recorded audio, so
            // milliseconds sets roughly how much gets analysed.
            AndroidApp.WaitFor(() => analyse.State == AnalyseService.StateEnum.Recording);
            Thread.Sleep(milliseconds);
            AndroidApp.OnMain(() => ((IButtonController)record).SendClicked());
            // Either a result page or an alert ends the wait, so a failed analysis returns at once
            // instead of timing out after 15 s.
            AndroidApp.WaitFor(() => analyse.State == AnalyseService.StateEnum.None && (Screen.CurrentPage is AnalyseResultPage || Screen.Alerts.Count > 0));
            return (Screen.CurrentPage as AnalyseResultPage)?.BindingContext as AnalyseResultViewModel;
        }

        [Fact]
        public void RecordingIsAnalysedShownPlayedAndEmailed()
        {
            using var app = AndroidApp.Start(Audio.Voice(220));
            var result = RecordAndAnalyse(app, 2500);

            Assert.NotNull(result);
            // Pitch_Median is text such as "220Hz"; stripping the unit and parsing allows ±5 Hz
            // around the generated 220 Hz.
            Assert.InRange(float.Parse(result.Pitch_Median.Replace("Hz", "")), 215, 225);
            Assert.Equal("100%", result.PercentFemale);
            Assert.Equal("0%", result.PercentMale);
            Assert.Equal(100, result.PercentFemaleSize);

            // The first Execute starts playback and the second, 700 ms later, stops it; the
            // play-arrow icon shows the view model is back to stopped.
            AndroidApp.OnMain(() => result.AudioPlayStopCommand.Execute(null));
            Thread.Sleep(700);
            AndroidApp.OnMain(() => result.AudioPlayStopCommand.Execute(null));
            AndroidApp.WaitFor(() => result.AudioPlayStopImage is FileImageSource f && f.File == "ic_play_arrow_white_24");
            var (played, rate) = Audio.Read(app.SpeakerWav);
            // The speaker WAV must hold between a quarter second and two seconds of samples, e.g.
            // 11025 to 88200 at 44100 Hz.
            Assert.InRange(played.Length, rate / 4, rate * 2);

            // AnswerAlert decides the reply to each alert; accepting only the confirmation lets
            // the email go ahead.
            Screen.AnswerAlert = a => a.Title == Resources.AnalyseResult_Email_Confirmation_Title;
            AndroidApp.OnMain(() => result.EmailResultsCommand.Execute(null));
            var outbox = Path.Combine(app.DataDir, "outbox");
            // The message file may lie in any subfolder of outbox, hence the recursive search.
            AndroidApp.WaitFor(() => Directory.Exists(outbox) && Directory.GetFiles(outbox, "message.txt", SearchOption.AllDirectories).Any());
            var message = File.ReadAllText(Directory.GetFiles(outbox, "message.txt", SearchOption.AllDirectories)[0]);
            Assert.Contains(Resources.AnalyseResult_Email_Subject, message);
            Assert.Contains(result.Pitch_Median, message);
            // A "{" left in the text would mean a brace placeholder in the message was not filled
            // in.
            Assert.DoesNotContain("{", message);
            var sample = Directory.GetFiles(outbox, "Sample.mp4", SearchOption.AllDirectories).Single();
            // The attachment must be exactly two bytes per element of the model's AudioData.
            Assert.Equal(result.Model.AudioData.Length * 2, new FileInfo(sample).Length);

            AndroidApp.OnMain(() => Application.Current.MainPage.Navigation.PopAsync());
            AndroidApp.WaitFor(() => Screen.CurrentPage is AnalysePage);
        }

        [Fact]
        public void LeavingTheTabWhileRecordingCancelsItAndAMaleVoiceReadsMale()
        {
            using var app = AndroidApp.Start(Audio.Voice(120));
            var page = AndroidApp.SelectTab<AnalysePage>();
            var analyse = Ioc.Resolve<IAnalyseService>();
            AndroidApp.OnMain(() => ((IButtonController)AndroidApp.Find<ImageButton>(page)).SendClicked());
            AndroidApp.WaitFor(() => analyse.State == AnalyseService.StateEnum.Recording);

            // Recording again while a recording listens ends the earlier one instead of waiting for it.
            var restarted = false;
            // restarted turns true at any state change that lands on None, i.e. when the earlier
            // recording is ended.
            analyse.StateChanged += (s, e) => restarted |= analyse.State == AnalyseService.StateEnum.None;
            // Runs the second recording off the main thread; its result is read later through
            // again.Result.
            var again = Task.Run(analyse.RecordAndAnalyse);
            AndroidApp.WaitFor(() => restarted && analyse.State == AnalyseService.StateEnum.Recording);
            Thread.Sleep(300);

            AndroidApp.SelectTab<StatisticsPage>();
            AndroidApp.WaitFor(() => analyse.State == AnalyseService.StateEnum.None);
            // Leaving the tab ended the second recording with a null result.
            Assert.Null(again.Result);
            Thread.Sleep(300);
            // 300 ms later the statistics tab is still showing, so a cancelled recording pushes no
            // result page.
            Assert.IsType<StatisticsPage>(Screen.CurrentPage);

            var result = RecordAndAnalyse(app, 2000);
            Assert.Equal("100%", result.PercentMale);
            // Declining every alert refuses the email confirmation, so no outbox folder may
            // appear.
            Screen.AnswerAlert = a => false;
            AndroidApp.OnMain(() => result.EmailResultsCommand.Execute(null));
            AndroidApp.WaitFor(() => Screen.Alerts.Contains(Resources.AnalyseResult_Email_Confirmation_Title));
            Thread.Sleep(500);
            Assert.False(Directory.Exists(Path.Combine(app.DataDir, "outbox")));
        }

        [Fact]
        public void SilenceGivesTheCouldNotAnalyseAlertAndNoResult()
        {
            using var app = AndroidApp.Start();
            Assert.Null(RecordAndAnalyse(app, 1000));
            // Exactly one alert is shown, with this literal text.
            Assert.Equal("Could Not Analyse", Screen.Alerts.Single());
        }
    }
}
