/*
 * Shows the detected or played pitch as a frequency together with the nearest equal-tempered note
 * name. The constructor builds a table from frequency to note name and starts an endless update
 * loop. Every 200 ms while the page is showing, the loop takes the playing tone's frequency or
 * else the recent pitch average, formats it into Tone and ToneDetail, and notifies on the main
 * thread. TonePlay and ToneStop pass straight to the data service, and Disappearing stops any
 * tone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using VoiceTools.Core.Services.Interfaces;
using Xamarin.Forms;

namespace VoiceTools.Core.ViewModels
{
    public class ToneViewModel : CommonViewModel
    {
        /// <summary>
        /// Keys are note frequencies and values are names such as "A4". They are added in ascending
        /// order and searched in enumeration order by LiveUpdateAsync.
        /// </summary>
        Dictionary<double, string> TONES;

        static readonly string[] NOTE_NAMES = { "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B" };

        public ToneViewModel(IDataService dataService, IAnalyticsService analyticsService, IReviewService reviewService) : base(dataService, analyticsService, reviewService, "Tone")
        {
            // Equal-tempered notes from C1 (32.7Hz) to B5 (987.8Hz), A4 = 440Hz, covering the voice
            // range and the notes of the page's buttons.
            TONES = new Dictionary<double, string>();
            for (int midi = 24; midi < 84; midi++)
            {
                // The frequency doubles every 12 steps from 440 at step 69. Step 69 gives 440 and
                // "A" plus octave 69/12-1 = 4, so "A4"; step 24 gives 440·2^(-45/12) ≈ 32.70 and
                // "C1".
                TONES.Add(440.0 * Math.Pow(2, (midi - 69) / 12.0), NOTE_NAMES[midi % 12] + (midi / 12 - 1));
            }

            // Started without awaiting, and the loop never ends, so it runs for as long as this
            // object lives.
            _ = LiveUpdateAsync();
        }

        public string Tone { get; private set; }
        public string ToneDetail { get; private set; }
        public void ToneStop()
        {
            _dataService.ToneStop();
        }
        /// <summary>
        /// This is async void, so errors from playing are caught here and sent to analytics instead
        /// of reaching the caller.
        /// </summary>
        public async void TonePlay(float freq)
        {
            try
            {
                await _dataService.TonePlayAsync(freq);
            }
            catch (Exception ex)
            {
                _analyticsService.TrackError(ex);
            }
        }

        public override async void Disappearing()
        {
            base.Disappearing();
            _dataService.ToneStop();
        }

        public override void Appearing()
        {
            base.Appearing();

            _dataService.Start();
            _dataService.Calculate_Pitch = true;
            _dataService.Calculate_Spectrum = false;
            _dataService.Calculate_Resonance = false;
        }

        async Task LiveUpdateAsync()
        {
            while (true)
            {
                await Task.Delay(200);
                if (this.RenderLoopEnabled == false) continue;

                float? pitch = _dataService.ToneFrequency;
                if (pitch == null)
                {
                    // With no tone playing, the loop falls back to the average of recent pitch
                    // snapshots, and a zero or negative average counts as no pitch.
                    pitch = _dataService.SnapShots_Pitch.AverageOverLast(2000);
                    if (pitch <= 0) pitch = null;
                }

                if (pitch == null)
                {
                    Tone = "---";
                    ToneDetail = "";
                }
                else
                {
                    // Shown in whole hertz: 220.4 displays as "220Hz".
                    Tone = $"{pitch:0Hz}";
                    ToneDetail = "";
                    foreach (var key in TONES.Keys)
                    {
                        // Matches within ±3% of a note. Neighbouring notes are about 5.9% apart,
                        // so the windows overlap slightly and the first matching key wins. For
                        // example, 450 falls in A4's 426.8–453.2 window and gives "(A4)". Outside
                        // roughly 31.7–1017 no note matches, and ToneDetail stays empty.
                        if (key * 0.97 < pitch && key * 1.03 > pitch)
                        {
                            ToneDetail = $"({TONES[key]})";
                            break;
                        }
                    }
                }

                // The notifications are posted to the main thread, whatever thread the loop
                // resumed on.
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.RaisePropertyChanged("Tone");
                    this.RaisePropertyChanged("ToneDetail");
                });
            }
        }

    }
}
