using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VoiceTools.Core.Models;
using VoiceTools.Core.Services.AudioFunctions;
using VoiceTools.Core.Services.Interfaces;
using VoiceTools.Core.Views;
using Xamarin.Forms;

namespace VoiceTools.Core.Services
{
    /// <summary>
    /// Owns the audio buffer, the background processing thread and the snapshot models the views
    /// read; Start, Stop and Replay move it between statuses.
    /// </summary>
    public class DataService : IDataService
    {
        protected const int FREQUENCY_VOICE_MIN = 30; //Min frequency expected on voice files
        protected const int FREQUENCY_VOICE_MAX = 900; //Max frequency expected on voice files

        /// <summary>
        /// Size of our main window that slides along data to classify them.
        /// Must be power of 2
        /// </summary>
        public const int WINDOWSIZE = 4096;

        /// <summary>
        /// How many data samples we'll step by after each analysis.  Must be smaller than DATA_WINDOWSIZE
        /// </summary>
        protected const int HOPSIZE = 512;

        //Frequency cutoff for the spectrogram, as we rarely see notes above this
        private const int SPECTRUM_UPPER_FREQ_LIMIT = 8000;

        //Gets calculated: Number of buckets to take for each FFT.  Based on the low pitch sample rate and SPECTRUM_UPPER_FREQ_LIMIT
        private uint _spectrum_Count = 10;

        private IAnalyticsService _analyticsService;
        private IAudioManager _audioManager;
        private ISettingsService _settingsService;
        private IAudioFunctionsService _audioFunctionsLegacy;
        /// <summary>
        /// One instance for the life of the service; Initialise disposes and re-inits it each time
        /// it starts from None.
        /// </summary>
        private VoiceTools.Core.Services.AudioFunctions.AudioFunctions _audioFunctions = new VoiceTools.Core.Services.AudioFunctions.AudioFunctions();
        private AudioBuffer _audioBuffer;
        protected bool _newData;
        /// <summary>
        /// _processMutex keeps one ProcessThread body running at a time; _startMutex serialises
        /// Initialise.
        /// </summary>
        private SemaphoreSlim _processMutex = new SemaphoreSlim(1, 1);
        private SemaphoreSlim _startMutex = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Used until Initialise stores the rate OpenAsync returns.
        /// </summary>
        private int _sampleRate = 22050;

        public int RecordTimeInSeconds
        {
            get { return _settingsService.Audio_RecordTimeInSeconds; }
        }
        
        /// <summary>
        /// Returns the Sample Rate after we start listening
        /// </summary>
        public int SampleRate
        {
            get { return _sampleRate; }
        }

        public int WindowSize
        {
            get { return WINDOWSIZE; }
        }

        /// <summary>
        /// Replaced in Initialise with SampleRate divided by LowPitchReductionFactor.
        /// </summary>
        private double _sampleRateLowPitch = 8000;

        /// <summary>
        /// Returns the Sample Rate used for low pitch, the <see cref="SampleRate"/> divided by the low pitch reduction factor
        /// </summary>
        public double SampleRateLowPitch
        {
            get { return _sampleRateLowPitch; }
        }

        public DateTime SnapShotStartTime { get; private set; } = DateTime.UtcNow;

        public StatsModel Stats { get; private set; } = new StatsModel();

        public ReclycedLinkedList<SnapShot_Spectrogram> SnapShots_Spectrogram { get; private set; } = new ReclycedLinkedList<SnapShot_Spectrogram>();

        public HarmonicData SnapShots_Harmonics { get; private set; } = new HarmonicData();


        public DataService(IAudioManager audioManager, IAnalyticsService analyticsService, ISettingsService settingsService, IAudioFunctionsService audioFunctionsService)
        {
            _audioManager = audioManager;
            _analyticsService = analyticsService;
            _settingsService = settingsService;
            _audioFunctionsLegacy = audioFunctionsService;

        }

        public FloatDataModel SnapShots_Pitch { get; private set; } 
        public FloatDataModel SnapShots_Volume { get; private set; } 
        public FloatDataModel SnapShots_R1 { get; private set; }
        public FloatDataModel SnapShots_R2 { get; private set; }

        public FloatDataModel SnapShots_SpectralSlope { get; private set; }

        public FloatDataModel SnapShots_Test1 { get; private set; } 
        public FloatDataModel SnapShots_Test2 { get; private set; }
        
        public bool Calculate_Pitch { get; set; } = false;

        public bool Calculate_Spectrum { get; set; } = false;

        public bool Calculate_Resonance { get; set; } = false;

        public string TestMessage { get; set; }


        /// <summary>
        /// This is our main thread which handles all of the FFT, autocorrleation etc and then plots the result into the datastructures
        /// </summary>
        private void ProcessThread()
        {
            // Measures time since a pitch was last detected; the sleep policy at the end of the
            // loop backs off as it grows.
            Stopwatch throttle = new Stopwatch();
            throttle.Start();

            //Pause until we've initialised the first page.  We've seen failures without this.
            while (Application.Current.MainPage is InitPage)
            {
                Thread.Sleep(1000);
            }

            try
            {
                //There seems to be an iOS/Framework issue with volume changes causing this thread to restart before it's exited.  This causes a crash as the AudioFixedBuffer cannot be reset.
                _processMutex.Wait(); 

                // Runs until Stop or Replay moves Status away from Listening.
                while (Status == DataAnalyseStatusEnum.Listening)
                {
                    DateTime timeNow = DateTime.UtcNow;
                    float? tonePitch = null;
                    float toneVolume = 0;

                    // Threshold is 4096 × channels × 4, e.g. 32,768 in stereo and 16,384 in mono.
                    if (!_audioBuffer.HasNewData(4096 * (uint)(_audioManager.StereoRecord ? 2 : 1) * 4)) //Make sure we have mininium amount of new data to analyse
                    {
                        Thread.Sleep(5);
                        continue;

                    }
                    string times = "";

                    Stopwatch s = Stopwatch.StartNew();

                    Stopwatch si = Stopwatch.StartNew();

                    _audioFunctions.LoadData(_audioBuffer);

                    times += $"Load Time: {si.ElapsedMilliseconds}ms ";
                    si.Restart();

                    toneVolume = _audioFunctions.CalculateVolumeDB();
                    times += $"Volume Time: {si.ElapsedMilliseconds}ms ";
                    si.Restart();

                    // Volume has already been taken, so it measures the signal as loaded, before
                    // cancellation.
                    if (_settingsService.Audio_NoiseCancelation)
                    {
                        _audioFunctions.CancelNoise();
                        times += $"Cancelation Time: {si.ElapsedMilliseconds}ms ";
                        si.Restart();
                    }


                    if (Calculate_Pitch)
                    {
                        var result = _audioFunctions.CalculatePitchYin();
                        if (result != null)
                        {
                            //Ignore tones outside normal voice
                             tonePitch = (float)result.Pitch;
                            // Anything outside 30–900 Hz is dropped as not a voice.
                            if (tonePitch < FREQUENCY_VOICE_MIN || tonePitch > FREQUENCY_VOICE_MAX)
                            {
                                tonePitch = null;
                            }
                        }

                        // While a tone is playing, its frequency replaces the detected pitch.
                        var tonePitchRaw = this.ToneFrequency; //ToneFrequency is set when we're generating a tone
                        if (tonePitchRaw != null)
                        {
                            tonePitch = tonePitchRaw;
                        }

                        times += $"pitch Time: {si.ElapsedMilliseconds}ms {si.ElapsedTicks}ticks, pitch {tonePitch}";
                        si.Restart();

                    }

                    if (Calculate_Resonance && _audioBuffer.Length > _audioFunctions.CommonData.DataSize * _audioFunctions.LowPitchReductionFactor)
                    {
                        // Resonances of the latest 20 ms, at the low-pitch sample rate.
                        _audioFunctions.LoadDataLowPitchMode(_audioBuffer);
                        var formants = AudioFunctions.Formant.Formants.Calculate(_audioFunctions.CommonData.Data.Skip(WINDOWSIZE - AudioFunctions.Formant.Formants.DataLength(_sampleRateLowPitch)).ToArray(), _sampleRateLowPitch);
                        if (formants.F1 != null) SnapShots_R1.AddSample(timeNow, (float)formants.F1);
                        if (formants.F2 != null) SnapShots_R2.AddSample(timeNow, (float)formants.F2);
                    }

                    if (Calculate_Spectrum && _audioBuffer.Length > _audioFunctions.CommonData.DataSize * _audioFunctions.LowPitchReductionFactor) //Check we have sufficient data to calculate the spectrum
                    {
                        //Calculate the spectrum, get rid of old spots off, update the CommonData and create a snapshot to hold the data
                        //CommonData will be updated when ApplyWindow is called on _audioFunctions

                        _audioFunctions.LoadDataLowPitchMode(_audioBuffer);
                        _audioFunctions.CommonData.Reset();
                        _audioFunctions.ApplyWindow();

                        // With a 10 second record time, snapshots older than 12 seconds are
                        // dropped.
                        var cutoffTime = timeNow.Subtract(new TimeSpan(0, 0, RecordTimeInSeconds + 2));
                        lock (SnapShots_Spectrogram)
                        {
                            SnapShots_Spectrogram.Clear(m => m.TimeStamp < cutoffTime); //Get rid of old snapshots
                        }

                        // CreateNew can hand back a snapshot that already has Data; that array is
                        // kept only when its length matches _spectrum_Count.
                        SnapShot_Spectrogram newSnapShot = SnapShots_Spectrogram.CreateNew();
                        if (newSnapShot.Data == null || newSnapShot.Data.Length != _spectrum_Count)
                        {
                            newSnapShot.Data = new float[_spectrum_Count];
                        }

                        newSnapShot.TimeStamp = timeNow;

                        float[] mag = newSnapShot.Data;
                        // Magnitudes are written into the snapshot's own array.
                        _audioFunctions.CalculateMagnitudes(true, ref mag);

                        lock (SnapShots_Spectrogram)
                        {
                            SnapShots_Spectrogram.AddLast(newSnapShot);
                        }

                        times += $"spectrum Time: {si.ElapsedMilliseconds}ms {si.ElapsedTicks}ticks";
                        si.Restart();


                        if (tonePitch != null)
                        {
                            // Converts pitch to a bucket position of the low-pitch spectrum, e.g.
                            // 220 Hz at 44100 Hz, reduced to 8820 Hz, gives 220 / 8820 × 4096 ≈ 102.2.
                            float scale = (float)(tonePitch / _sampleRateLowPitch * WINDOWSIZE);
                            float max = _audioFunctions.NativeAudioMethods.Max_Mag(mag, scale);

                            // H1 to H3 are the magnitudes at 2, 3 and 4 times F0, relative to F0's
                            // magnitude; if max is zero, the float division gives infinity or NaN.
                            var dataSnapShot = new SnapShot_Harmonic()
                            {
                                TimeStamp = timeNow,
                                F0 = (double)tonePitch,
                                H1 = _audioFunctions.NativeAudioMethods.Max_Mag(mag, (scale * 2f)) / max,
                                H2 = _audioFunctions.NativeAudioMethods.Max_Mag(mag, (scale * 3f)) / max,
                                H3 = _audioFunctions.NativeAudioMethods.Max_Mag(mag, (scale * 4f)) / max
                            };

                            // RawData samples start at 0.5 × F0 and rise by 0.1 × F0 per entry, so
                            // 20 entries would reach 2.4 × F0.
                            var offset = 0.5;
                            for (int i = 0; i < dataSnapShot.RawData.Length; i++)
                            {
                                dataSnapShot.RawData[i] = (_audioFunctions.NativeAudioMethods.Quadratic_Peak_Mag(mag, (float)(scale * offset)) / max);
                                offset += 0.1;
                            }

                            SnapShots_Harmonics.Add(dataSnapShot);

                            times += $"harmonic Time: {si.ElapsedMilliseconds}ms {si.ElapsedTicks}ticks";
                            si.Restart();

                        }
                    }

                    

                    times += $"total: {s.ElapsedMilliseconds}ms {s.ElapsedTicks}tic";
                    si.Restart();
                    // Holds only the timings of the latest pass; each pass overwrites it.
                    TestMessage = times;
                    si.Stop();


                    if (tonePitch != null)
                    {
                       // Pitch is added only when one was found, but volume is added on every
                       // pass.
                       SnapShots_Pitch.AddSample(timeNow, (float)tonePitch);
                    }

                    SnapShots_Volume.AddSample(timeNow, toneVolume);

                    // Stats also receives passes with no pitch.
                    Stats.AddData(tonePitch, toneVolume);


                    if (tonePitch != null)
                    {
                        throttle.Restart();
                    }

                    // Sleeps 5 ms with the spectrum on and 1 ms while voiced; otherwise 1, 3 or 10
                    // ms once silence passes 100 and 500 ms.
                    if (Calculate_Spectrum)
                    {
                        Thread.Sleep(5);
                    }
                    else if (tonePitch != null)
                    {
                        Thread.Sleep(1);
                    }
                    else if (throttle.ElapsedMilliseconds > 500)
                    {
                        Thread.Sleep(10);
                    }
                    else if (throttle.ElapsedMilliseconds > 100)
                    {
                        Thread.Sleep(3);
                    }
                    else
                    {
                        Thread.Sleep(1);
                    }
                } //while

            }
            catch (Exception e)
            {
                // The error is logged and the thread ends, but Status is not changed here.
                _analyticsService.TrackError(e);
            }
            finally
            {
                _processMutex.Release();
                // Clearing the field lets Start create a new thread.
                _processingThread = null;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private float Helper_FreqToBucket(float frequency)
        {
            // Example: 441 Hz at 44100 Hz gives 441 / 44100 × 2048 = 20.48.
            return (float)((frequency / _sampleRate) * 2048);
        }

        public float? ToneFrequency { get; private set; }

        public void ToneStop()
        {
            // Cleared first, so ProcessThread goes back to reporting detected pitch.
            ToneFrequency = null;
            _audioManager.StopTone();
        }

        public async Task TonePlayAsync(float freq)
        {
            // With zero volume only the alert is shown, and ToneFrequency is left unchanged.
            if(_audioManager.IsVolumeZero())
            {
                await Application.Current.MainPage.DisplayAlert(Properties.Resources.General_VolumeIsZero_Title, Properties.Resources.General_VolumeIsZero_Message, Properties.Resources.General_VolumeIsZero_Cancel);
                return;
            }

            // Set before playback, so ProcessThread reports the tone as the pitch straight away.
            ToneFrequency = freq;
            await _audioManager.TonePlayAsync(freq);
        }


        public DataService.DataAnalyseStatusEnum Status { get; set; } = DataAnalyseStatusEnum.None;

        public event EventHandler StatusChanged;

        public enum DataAnalyseStatusEnum
        {
            None,
            Initialising,
            Failed,
            Switching,
            Listening,
            Replaying
        }

        public async Task Restart()
        {
            Stop();
            // A fixed wait; Initialise also waits for the old thread to end.
            await Task.Delay(100); //Wait for processingThread to stop.

            await Start();

        }

        private Thread _processingThread;

        public async Task Initialise()
        {
            // Concurrent Start calls initialise one at a time; later callers find Listening and
            // return.
            await _startMutex.WaitAsync();

            Stopwatch si = new Stopwatch();
            si.Start();

            try
            {
                if (Status == DataAnalyseStatusEnum.Listening) //Already running, short cirtcuit
                {
                    return;
                }

                // Failed is never retried here; only Stop, which sets None, allows initialising
                // again.
                if (Status == DataAnalyseStatusEnum.Failed)
                {
                    return;
                }

                //Hang around until the old thread finishes - Probably not a good idea to just hang it until this function finishes, better to chaining separately
                while (_processingThread != null && _processingThread.IsAlive) 
                {
                    await Task.Delay(50);
                }

                // The device is opened and buffers allocated only from None; from other statuses
                // the existing buffer and models are reused.
                if (Status == DataAnalyseStatusEnum.None)
                {
                    Status = DataAnalyseStatusEnum.Initialising;
                    StatusChanged?.Invoke(this, null);

                    _sampleRate = await _audioManager.OpenAsync(_settingsService.Audio_HighSampleRate, _settingsService.Audio_UseBluetooth, _settingsService.Audio_NoiseCancelation);

                    try
                    {
                        _audioFunctions.Dispose();

                        // Capacity is seconds × rate × channels, e.g. 10 × 44100 × 2 = 882,000.
                        _audioBuffer = new AudioBuffer(_settingsService.Audio_RecordTimeInSeconds * _sampleRate * (_audioManager.StereoRecord ? 2 : 1), WINDOWSIZE);

                        _audioFunctions.Init(WINDOWSIZE, (uint)_sampleRate);

                        _sampleRateLowPitch = (double)_sampleRate / _audioFunctions.LowPitchReductionFactor;

                        // Bucket width is (low-pitch rate / 2) / 2048; at 11025 Hz that is about
                        // 2.69 Hz, and 8000 / 2.69 ≈ 2972 is capped to 2048. The cap applies
                        // whenever the low-pitch rate is 16000 Hz or below.
                        _spectrum_Count = (uint)(SPECTRUM_UPPER_FREQ_LIMIT / ((_sampleRateLowPitch / 2) / 2048));
                        _spectrum_Count = Math.Min(_spectrum_Count, 2048); //Can never exceed 2048

                        SnapShots_Pitch = new FloatDataModel(_settingsService.Audio_RecordTimeInSeconds, 2000, 100, FloatDataModel.ConsolidationModeEnum.ClosestToPrevious);

                        SnapShots_Test1 = new FloatDataModel(_settingsService.Audio_RecordTimeInSeconds, 2000, 100, FloatDataModel.ConsolidationModeEnum.ClosestToPrevious);
                        SnapShots_Test2 = new FloatDataModel(_settingsService.Audio_RecordTimeInSeconds, 2000, 100, FloatDataModel.ConsolidationModeEnum.ClosestToPrevious);

                        SnapShots_R1 = new FloatDataModel(_settingsService.Audio_RecordTimeInSeconds, 2000, 100, FloatDataModel.ConsolidationModeEnum.ClosestToPrevious);
                        SnapShots_R2 = new FloatDataModel(_settingsService.Audio_RecordTimeInSeconds, 2000, 100, FloatDataModel.ConsolidationModeEnum.ClosestToPrevious);
                        SnapShots_SpectralSlope = new FloatDataModel(_settingsService.Audio_RecordTimeInSeconds, 2000, 100, FloatDataModel.ConsolidationModeEnum.ClosestToPrevious);

                        // Volume points that are consolidated are averaged, while pitch points
                        // keep the value closest to the previous one.
                        SnapShots_Volume = new FloatDataModel(_settingsService.Audio_RecordTimeInSeconds, 2000, 50, FloatDataModel.ConsolidationModeEnum.Average);

                    }
                    catch
                    {
                        this._analyticsService.TrackEvent("Aubio Init Failure");
                        throw;
                    }


                }

                SnapShots_Pitch.Reset();
                SnapShots_Volume.Reset();
                SnapShots_R1.Reset();
                SnapShots_R2.Reset();
                SnapShots_SpectralSlope.Reset();
                SnapShots_Spectrogram.Reset();

                // Cleared before listening, so analysis and replay cover only this session.
                _audioBuffer.Reset(); //Get Rid of old data
                await _audioManager.ListenAsync(_audioBuffer); //Start listening

                // Taken after ListenAsync returns, so snapshot times start when listening does.
                SnapShotStartTime = DateTime.UtcNow;
                Status = DataAnalyseStatusEnum.Listening;
                StatusChanged?.Invoke(this, null);


                return;

            }
            catch (Exception e)
            {
                // Any exception, including from OpenAsync, ends here and is not rethrown; Start
                // still creates a thread, which exits because Status is not Listening.
                Status = DataAnalyseStatusEnum.Failed;
                StatusChanged?.Invoke(this, null);
                _analyticsService.TrackError(e);
            }
            finally
            {
                _startMutex.Release();
            }
        }

        public async Task Start()
        {
            await Initialise();

            // A live thread is left running, so there is never more than one.
            if (_processingThread == null || !_processingThread.IsAlive)
            {
                _processingThread = new Thread((o) => { ProcessThread(); });
                // Background, so it does not keep the process alive.
                _processingThread.IsBackground = true;
                _processingThread.Start();
            }

        }


        public void Stop()
        {
            // Set first so the processing loop exits; the wait below then blocks the calling
            // thread until it does.
            Status = DataAnalyseStatusEnum.None;

            try
            {
                _audioFunctionsLegacy?.Stop();
                _audioManager?.StopAsync();
                while (_processingThread != null && _processingThread.IsAlive)
                {
                    Thread.Sleep(10);
                }

            }
            catch
            {
                //Aubio seems very sensitive to cancel exceptions, and often fails.  This prevents the app from crashing
            }

        }

        private DateTime _lastReplay = DateTime.MinValue;

        public async Task Replay()
        {
            var now = DateTime.UtcNow;
            TimeSpan diff;
            // Only one caller can check and update _lastReplay at a time.
            lock (this)
            {
                now = DateTime.UtcNow;
                diff = now.Subtract(_lastReplay);

                if (diff.TotalMilliseconds < 400) //Throttle the playing.  Needs to be less than 500ms to allow for two taps, then stop
                {
                    return;
                }

                _lastReplay = DateTime.UtcNow;
            }

            switch (Status)
            {
                case DataAnalyseStatusEnum.Listening:

                    if (_audioManager.IsVolumeZero())
                    {
                        await Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(async () => {
                            await Application.Current.MainPage.DisplayAlert(Properties.Resources.General_VolumeIsZero_Title, Properties.Resources.General_VolumeIsZero_Message, Properties.Resources.General_VolumeIsZero_Cancel);
                        });                      

                        return;
                    }

                    // Leaving Listening stops the processing loop before the recorder is stopped
                    // and the buffer is played.
                    Status = DataAnalyseStatusEnum.Replaying;
                    StatusChanged?.Invoke(this, null);

                    await Task.Run(async () =>
                    {
                        await _audioManager.StopAsync();

                        var data = _audioBuffer.ToArray();

                        await _audioManager.PlayAsync(data);

                        //Start our listening again, if we haven't been already switched by the generation of a new tone or stopped.
                        if (Status == DataAnalyseStatusEnum.Replaying)
                        {
                            await Start();
                        }

                    });
                    break;

                case DataAnalyseStatusEnum.Replaying:
                    //Start listening,
                    Status = DataAnalyseStatusEnum.Switching; //Needs to be Switching, otherwise our replay won't finish fully and will have messy locking.  I was going to add something so if we had to switch again we'd just call that, but the UI doesn't allow that much abuse.
                    // From Switching, Initialise skips reopening the device but resets the models
                    // and buffer and listens again; the pending replay then sees Switching and
                    // skips its own Start.
                    await Start();
                    break;
            }

        }

    }
}
