/*
 * Checks that values changed on the settings tab are stored, corrected to their allowed ranges,
 * applied where the audio and data services read them, kept across a restart on the same data
 * directory, and cleared by reset. A second test opens the custom phrase and analyse text pages
 * from the settings table. It then checks that the analyse and pitch tabs show the edited text.
 * Row and Switch locate table cells by their visible text, and each UI change goes through
 * AndroidApp.OnMain.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using VoiceTools.Core;
using VoiceTools.Core.Controls;
using VoiceTools.Core.Services;
using VoiceTools.Core.Services.Interfaces;
using VoiceTools.Core.ViewModels;
using VoiceTools.Core.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace VoiceTools.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Finds a ViewCell by a Label inside it whose text equals the given text, for rows whose
        /// caption is not a cell property.
        /// </summary>
        static ViewCell Row(Page page, string text) => AndroidApp.Find<ViewCell>(page, c => AndroidApp.Find<Label>(c, l => l.Text == text) != null);

        /// <summary>
        /// Switch cells carry their caption in Text, so they are matched directly.
        /// </summary>
        static SwitchCell Switch(Page page, string text) => AndroidApp.Find<SwitchCell>(page, c => c.Text == text);

        [Fact]
        public void SettingsPersistAcrossARestartAndTakeEffectWhereTheyAreRead()
        {
            string dataDir;
            // Collects console output while the pitch tab starts listening, so that the noise
            // suppressor lines can be asserted.
            var log = new StringWriter();
            var console = Console.Out;
            using (var app = AndroidApp.Start(Audio.Voice(220)))
            {
                dataDir = app.DataDir;
                var page = AndroidApp.SelectTab<SettingsPage>();
                var model = (SettingsViewModel)page.BindingContext;
                AndroidApp.OnMain(() =>
                {
                    // These values are outside the allowed ranges on purpose: the asserts below
                    // expect 45 seconds to come back as 30, and a 290 to 300 range to end up as
                    // 280 to 300.
                    model.Audio_RecordTimeInSeconds = 45;
                    model.Pitch_RangeHigh = 300;
                    model.Pitch_RangeLow = 290;
                    Switch(page, Core.Properties.Resources.Settings_UI_Audio_HighQuality).On = false;
                    Switch(page, Core.Properties.Resources.Settings_UI_Audio_NoiseCancelling).On = true;
                    model.Spectrogram_ColorScheme = "Magma";
                });
                // Capture starts only after the settings are changed, and the console is restored
                // once Listening is reached so later output goes to the real console again.
                Console.SetOut(log);
                AndroidApp.SelectTab<PitchPage>();
                var data = Ioc.Resolve<IDataService>();
                AndroidApp.WaitFor(() => data.Status == DataService.DataAnalyseStatusEnum.Listening);
                Console.SetOut(console);

                Assert.Equal(30, data.RecordTimeInSeconds);
                // With the high quality switch off, the audio manager is expected to run at 22050.
                Assert.Equal(22050, Ioc.Resolve<IAudioManager>().Frequency);
                Assert.Contains("NoiseSuppressor on session", log.ToString());
                Assert.Contains("enabled=True", log.ToString());
            }

            // The same data directory is passed back in, so the second start reads what the first
            // one stored.
            using (AndroidApp.Start(Audio.Voice(220), dataDir))
            {
                var settings = Ioc.Resolve<ISettingsService>();
                Assert.Equal(30, settings.Audio_RecordTimeInSeconds);
                Assert.Equal((280, 300), (settings.Pitch_RangeLow, settings.Pitch_RangeHigh));
                Assert.False(settings.Audio_HighSampleRate);
                Assert.True(settings.Audio_NoiseCancelation);
                Assert.Equal(SpectrogramView.SpectrogramColorSchemeEnum.Magma, settings.Spectrogram_ColorScheme);

                var page = AndroidApp.SelectTab<SettingsPage>();
                // Reset is expected to restore the defaults of 10 seconds and Plasma, clear
                // shown-help flags such as the pitch help one, and turn the high quality switch
                // back on.
                AndroidApp.OnMain(() => ((SettingsViewModel)page.BindingContext).Reset_Command.Execute(null));
                Assert.Equal(10, settings.Audio_RecordTimeInSeconds);
                Assert.Equal(SpectrogramView.SpectrogramColorSchemeEnum.Plasma, settings.Spectrogram_ColorScheme);
                Assert.False(Preferences.Get("ShownHelp_Help_Pitch_01", false));
                Assert.True(AndroidApp.OnMain(() => Switch(page, Core.Properties.Resources.Settings_UI_Audio_HighQuality).On));
            }
        }

        [Fact]
        public void CustomPhrasesAndAnalyseTextPagesEditWhatTheTabsShow()
        {
            using var app = AndroidApp.Start(Audio.Voice(220));
            var page = AndroidApp.SelectTab<SettingsPage>();
            // Advanced phrases are switched off first, and the final assertion expects the tapped
            // sentence to show the single custom phrase under that setting.
            AndroidApp.OnMain(() => ((SettingsViewModel)page.BindingContext).Phrases_UseAdvancedPhrases = false);

            // Calling RowSelected on the table model acts as a tap on the row and opens the editor
            // page.
            AndroidApp.OnMain(() => ((ITableViewController)page.Content).Model.RowSelected(Row(page, Core.Properties.Resources.Settings_UI_Phrases_CustomPhrases)));
            AndroidApp.WaitFor(() => Screen.CurrentPage is SettingsPage_CustomPhrases);
            AndroidApp.OnMain(() => AndroidApp.Find<Editor>(Screen.CurrentPage).Text = "Only this phrase");
            // Popping returns to settings, and the edited text is expected to be stored by the
            // time the tabs read it.
            AndroidApp.OnMain(() => Application.Current.MainPage.Navigation.PopAsync());

            AndroidApp.OnMain(() => ((ITableViewController)page.Content).Model.RowSelected(Row(page, Core.Properties.Resources.Settings_UI_Analyse_CustomAnalyseText)));
            AndroidApp.WaitFor(() => Screen.CurrentPage is SettingsPage_CustomAnalyseText);
            AndroidApp.OnMain(() => AndroidApp.Find<Editor>(Screen.CurrentPage).Text = "Read this please.");
            AndroidApp.OnMain(() => Application.Current.MainPage.Navigation.PopAsync());
            AndroidApp.WaitFor(() => Screen.CurrentPage is SettingsPage);

            var analyse = AndroidApp.SelectTab<AnalysePage>();
            Assert.Equal("Read this please.", ((AnalyseViewModel)analyse.BindingContext).TextToRead);
            var pitch = AndroidApp.SelectTab<PitchPage>();
            var sentence = AndroidApp.Find<AutoSizeTwoLineLabel>(pitch);
            // After the tap, the label is expected to show the custom phrase, the only one
            // configured.
            AndroidApp.Tap(sentence);
            Assert.Equal("Only this phrase", AndroidApp.OnMain(() => sentence.Text));
        }
    }
}
