using System;
using System.IO;
using System.Threading.Tasks;
using VoiceTools.Core.Models;
using VoiceTools.Core.Services.AudioFunctions;
using VoiceTools.Core.Services.Interfaces;
using Xamarin.Essentials;

namespace VoiceTools.Core.Services
{
    public class AnalyseService : IAnalyseService
    {
        /// <summary>
        /// Size of our main window that slides along data to classify them.
        /// Must be power of 2
        /// </summary>
        protected const int DATA_WINDOWSIZE_LARGE = 4096; //4096

        /// <summary>
        /// How many data samples we'll step by after each analysis.  Must be smaller than DATA_WINDOWSIZE
        /// </summary>
        protected const int DATA_INCREMENT = 512; // 512

        private IAudioManager _audioManager;
        private const int MAX_RECORD_TIME = 180; //Max 3 minutes recording
        private bool _cancel = false;
        private StateEnum _state;

        public AnalyseService(IAudioManager audioManager)
        {
            _audioManager = audioManager;
        }

        public event EventHandler StateChanged;

        public enum StateEnum
        {
            None,
            Recording,
            Analysing
        }

        public async Task<AnalyseData> RecordAndAnalyse()
        {
            // Cancels any earlier run, stopping its listening, then waits until it returns to None
            // before the shared flag and state are reused.
            Cancel();

            while (State != StateEnum.None)
            {
                await Task.Delay(50);
            }

            _cancel = false;
            State = StateEnum.Recording;

            // Room for MAX_RECORD_TIME seconds at the device rate, e.g. 44100 × 180 = 7,938,000
            // samples.
            var audioBuffer = new AudioBuffer(_audioManager.Frequency.Value * MAX_RECORD_TIME, 4096 * 10) { Cyclic = false };

            // Analysis starts before listening so windows are processed while audio arrives; it
            // keeps looping until a pass made after State leaves Recording.
            var analyseTask = AnalyseData(audioBuffer);

            await _audioManager.ListenAsync(audioBuffer, true);

            // Leaving Recording ends the analysis loop after one more pass over what was recorded.
            State = StateEnum.Analysing;

            var analyseData = await analyseTask;

            State = StateEnum.None;

            if (_cancel)
            {
                return null; //Got canceled, so ignore all the data, and we're done
            }

            return analyseData;
        }

        private async Task<AnalyseData> AnalyseData(AudioBuffer audioBuffer)
        {
            int index = 0;
            var stats = new StatsModel();
            VoiceTools.Core.Services.AudioFunctions.AudioFunctions audioFunctions = new VoiceTools.Core.Services.AudioFunctions.AudioFunctions();
            audioFunctions.Init(DATA_WINDOWSIZE_LARGE, (uint)_audioManager.Frequency.Value);

            bool recording;
            do
            {
                // Read before the pass, so the pass after recording ends takes in the last samples.
                recording = State == StateEnum.Recording;

                // Each step moves 512 samples, so consecutive 4096-sample windows overlap by 3584.
                while (index < audioBuffer.Offset - DATA_WINDOWSIZE_LARGE && !_cancel) //Only complete runs of data incrementing by DATA_INCREMENT
                {

                    PercentComplete = (double)index / (audioBuffer.Length - DATA_WINDOWSIZE_LARGE + 1); //Update Percentage

                    audioFunctions.LoadData(index, audioBuffer); //Load data, and update peaks

                    float volumeDB = audioFunctions.CalculateVolumeDB(); //Get the decibels

                    PitchResult pitch = audioFunctions.CalculatePitchYin();

                    // Pitch is kept only at a YIN confidence of 0.8 or more; otherwise null is
                    // passed along with the volume.
                    float? tonePitch = (pitch != null && pitch.Confidence >= 0.8) ? (float)pitch.Pitch : null;

                    stats.AddData(tonePitch, volumeDB);

                    index += DATA_INCREMENT;
                }

                await Task.Delay(100); //Delay so we don't take up all the spare CPU
            }
            while (recording);

            if(_cancel)
            {
                return null; //Cancelled, so get rid of the data
            }

            // Female share counts pitch from 180 to 310 Hz, male from 85 to 165 Hz; pitches
            // between 165 and 180 Hz count as neither.
            return new AnalyseData()
            {
                AudioData = audioBuffer.ToArray(),
                Pitch_High95 = stats.Pitch_High95,
                Pitch_Low95 = stats.Pitch_Low95,
                Pitch_High80 = stats.Pitch_High80,
                Pitch_Low80 = stats.Pitch_Low80,
                Pitch_Average = stats.Pitch_Average,
                Pitch_Median = stats.Pitch_Median,
                Volume_Environment_Average = stats.Volume_Environment_Average,
                Volume_High95 = stats.Volume_High95,
                Volume_Low95 = stats.Volume_Low95,
                Volume_Average = stats.Volume_Average,
                Volume_Median = stats.Volume_Median,
                PercentFemale = stats.PercentOfPitchSamplesInRange(180, 310),
                PercentMale = stats.PercentOfPitchSamplesInRange(85, 165)
            };
        }

        public void StopRecording()
        {
            // Stops listening so ListenAsync returns and the recording is analysed normally.
            _audioManager.StopListenAsync();
        }

        public void Cancel()
        {
            _audioManager.StopListenAsync();
            // The flag makes both the analysis and RecordAndAnalyse return null.
            _cancel = true;
        }

        public StateEnum State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
                // Fires on every assignment, even with an unchanged value, on whichever thread
                // sets it.
                StateChanged?.Invoke(this, null);
            }
        }

        public double PercentComplete
        {
            get; set;
        }

        public void CleanUp()
        {
            // Only the cached Sample.mp4 is removed; nothing happens if it is absent.
            var file = Path.Combine(FileSystem.CacheDirectory, "Sample.mp4");
            if (File.Exists(file))
            {
                File.Delete(file);
            }

        }
    }
}
