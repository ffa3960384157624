/*
 * Feeds synthetic audio into the app, opens the spectrogram page as a modal, and checks what the
 * data service's snapshot buffers hold. For a pure tone it checks the peak frequency and harmonic
 * levels, and for a synthesised vowel the first two resonances. The measured values are written to
 * the test output so they can be inspected when a range check fails.
 */
using System.Linq;
using System.Threading;
using VoiceTools.Core;
using VoiceTools.Core.Services;
using VoiceTools.Core.Services.Interfaces;
using VoiceTools.Core.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Xunit.Abstractions;

namespace VoiceTools.Tests
{
    public class SpectrogramTests
    {
        readonly ITestOutputHelper _output;

        public SpectrogramTests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>
        /// The page is pushed as a modal over the tabs, and the wait makes sure it is on screen
        /// before any snapshots are read.
        /// </summary>
        static void ShowSpectrogram()
        {
            AndroidApp.OnMain(() => Application.Current.MainPage.Navigation.PushModalAsync(Ioc.Resolve<SpectrogramPage>()));
            AndroidApp.WaitFor(() => Screen.CurrentPage is SpectrogramPage);
        }

        [Fact]
        public void TheSpectrumOfAToneHasItsEnergyInItsBand()
        {
            using var app = AndroidApp.Start(Audio.Voice(440));
            ShowSpectrogram();
            var data = Ioc.Resolve<IDataService>();
            // Waits for more than five spectrogram snapshots and some harmonics data, so both
            // reads below find values.
            AndroidApp.WaitFor(() => data.SnapShots_Spectrogram.Count > 5 && data.SnapShots_Harmonics.HasData);
            var spectrum = data.SnapShots_Spectrogram.Last.Value.Data;
            var peak = System.Array.IndexOf(spectrum, spectrum.Max());
            // The peak bin index converts to hertz as bin times sample rate over window size; for
            // example, bin 40 with a rate-to-window ratio of 11 gives 440, inside the 430 to 450
            // band.
            Assert.InRange(peak * data.SampleRateLowPitch / DataService.WINDOWSIZE, 430, 450);

            // The harmonics are read at twice and three times the pitch, each weaker than the last.
            var harmonics = data.SnapShots_Harmonics.Current;
            _output.WriteLine($"H1 {harmonics.H1} H2 {harmonics.H2} H3 {harmonics.H3}");
            // H1 must lie between 0.9 and 1, and H2 must be at least 0.8 and no more than H1.
            Assert.InRange(harmonics.H1, 0.9, 1);
            Assert.InRange(harmonics.H2, 0.8, harmonics.H1);
        }

        [Fact]
        public void ResonancesAreFilledWhenShown()
        {
            using var app = AndroidApp.Start(Audio.Vowel(700, 1200));
            var settings = Ioc.Resolve<ISettingsService>();
            // Both resonance displays are turned on before the page is shown, because R1 and R2
            // are expected to fill only when shown.
            settings.Spectrogram_ShowR1 = true;
            settings.Spectrogram_ShowR2 = true;
            ShowSpectrogram();
            var data = Ioc.Resolve<IDataService>();
            AndroidApp.WaitFor(() => data.SnapShots_R1.AverageOverLast(1000) > 0 && data.SnapShots_R2.AverageOverLast(1000) > 0);
            // The extra sleep lets further readings enter the windowed average after both first
            // turn positive, before the ranges around 700 and 1200 are checked.
            Thread.Sleep(1000);
            _output.WriteLine($"R1 {data.SnapShots_R1.AverageOverLast(1000)} R2 {data.SnapShots_R2.AverageOverLast(1000)}");
            Assert.InRange(data.SnapShots_R1.AverageOverLast(1000), 550, 850);
            Assert.InRange(data.SnapShots_R2.AverageOverLast(1000), 1000, 1400);
        }
    }
}
