/*
 * Accumulates voiced pitch and volume samples into 0.1-unit histograms and derives percentile
 * bands, medians and means from them. Unvoiced samples with positive volume feed a separate
 * environment-noise mean. Every property getter calls Calculate, which recomputes only after new
 * data and at most once per CALC_INTERVAL ms, so readings can lag new data by up to that long.
 * Reset clears everything, and an exception in AddData or Calculate resets all stats.
 */
using System;
using System.Diagnostics;

namespace VoiceTools.Core.Models
{
    public class StatsModel
    {
        const int CALC_INTERVAL = 800;

        /// <summary>
        /// Covers 0 to 149.9 dB.
        /// </summary>
        int[] _samplesVolume = new int[1500]; // 0.1dB
        /// <summary>
        /// Covers 50.0 to 849.9 Hz.
        /// </summary>
        int[] _samplesPitch = new int[8000]; //0.1Hz 50-850Hz

        double _samplesPitchTotal;
        double _samplesVolumeTotal;
        uint _sampleCount;

        double _volume_Environment_Total;
        double _volume_Environment_Count;
        float? _volume_Environment_Mean;
        
        float? _volume_Mean;
        float? _volume_Median;
        float? _volume_Low95;
        float? _volume_High95;

        float? _pitch_Median;
        float? _pitch_Mean;
        float? _pitch_Low95;
        float? _pitch_High95;
        float? _pitch_Low80;
        float? _pitch_High80;

        Stopwatch _stopwatch = Stopwatch.StartNew();
        bool _invalidated = true;

        /// <summary>
        /// Toggles pausing. While paused, AddData ignores input, but the getters still return the
        /// stored results.
        /// </summary>
        public void PauseContinue()
        {
            Paused = !Paused;
        }

        public bool Paused { get; private set; }

        public void AddData(float? pitch, float volume)
        {
            if (Paused)
                return;
            try
            {
                lock (this)
                {
                    if (pitch.HasValue)
                    {
                        // Example: pitch 123.45 gives (int)1234.5 - 500 = bin 734, and volume
                        // 62.37 gives bin 623.
                        var pitchIndex = (int)(pitch * 10.0 ?? -50*10) - 50 * 10;
                        var volumeIndex = (int)(volume * 10.0);
                        // If either value falls outside its histogram, the whole sample is
                        // dropped, counts and totals included.
                        if (pitchIndex >= 0 && pitchIndex < _samplesPitch.Length && volumeIndex >= 0 && volumeIndex < _samplesVolume.Length)
                        {
                            _sampleCount++;
                            _samplesPitchTotal += pitch.Value;
                            _samplesVolumeTotal += volume;

                            _samplesVolume[volumeIndex]++;
                            _samplesPitch[pitchIndex]++;

                        }
                    }
                    else if (volume > 0)
                    {
                        _volume_Environment_Total += volume;
                        _volume_Environment_Count++;
                    }
                }
                _invalidated = true;
            }
            catch
            {
                Reset();
            }
        }

        /// <summary>
        /// Reads the bins directly without calling Calculate. The range is half-open and the result
        /// is a 0–1 fraction. Example: 85–165 covers bins 350–1149, which is 85.0–164.9 Hz.
        /// </summary>
        public float? PercentOfPitchSamplesInRange(int minPitch, int maxPitch)
        {
            if (_sampleCount <= 0)
                return null;

            int sum = 0;
            for (int i = Math.Max(0, (minPitch - 50) * 10); i < Math.Min(_samplesPitch.Length, (maxPitch - 50) * 10); i++)
            {
                sum += _samplesPitch[i];
            }
            return (float)(sum / (double)_sampleCount);
        }
        /// <summary>
        /// Recomputes only when both gates pass: new data since the last run, and at least
        /// CALC_INTERVAL ms since the last recompute.
        /// </summary>
        void Calculate()
        {
            if (!_invalidated)
                return;
            if (_stopwatch.ElapsedMilliseconds < CALC_INTERVAL)
                return;
            try
            {
                lock (this)
                {
                    _invalidated = false;
                    _stopwatch.Restart();
                    var stopwatch = Stopwatch.StartNew();

                    #region environment
                    if (_volume_Environment_Count <= 0)
                        _volume_Environment_Mean = null;
                    else
                        _volume_Environment_Mean = (float)(_volume_Environment_Total / _volume_Environment_Count);
                    #endregion
                    #region Pitch
                    _pitch_High95 = null;
                    _pitch_Low95 = null;
                    _pitch_High80 = null;
                    _pitch_Low80 = null;
                    _pitch_Median = null;
                    _pitch_Mean = null;

                    _volume_High95 = null;
                    _volume_Low95 = null;
                    _volume_Median = null;
                    _volume_Mean = null;

                    if (_sampleCount > 0)
                    {
                        // Each band limit is the first bin where the running count exceeds its
                        // threshold. With 100 samples, Low95 lands on the bin holding the 6th
                        // sample and High95 on the bin holding the 96th. The 80 band uses the 20%
                        // and 80% thresholds.
                        var count95low = (int)(_sampleCount * 0.05);
                        var count95high = (int)(_sampleCount * 0.95);
                        var count80low = (int)(_sampleCount * 0.2);
                        var count80high = (int)(_sampleCount * 0.8);
                        var count50high = (int)(_sampleCount * 0.5);

                        int sum = 0;
                        for (int i = 0; i < _samplesPitch.Length; i++)
                        {
                            sum += _samplesPitch[i];
                            if (sum > count95low && !_pitch_Low95.HasValue)
                                _pitch_Low95 = (float)(i / 10.0 + 50);
                            if (sum > count80low && !_pitch_Low80.HasValue)
                                _pitch_Low80 = (float)(i / 10.0 + 50);
                            if (sum > count50high && !_pitch_Median.HasValue)
                                _pitch_Median = (float)(i / 10.0 + 50);
                            if (sum > count95high && !_pitch_High95.HasValue)
                                _pitch_High95 = (float)(i / 10.0 + 50);
                            if (sum > count80high && !_pitch_High80.HasValue)
                                _pitch_High80 = (float)(i / 10.0 + 50);
                        }
                        // The means come from the exact totals, not from bin positions, so they
                        // are not rounded to 0.1.
                        _pitch_Mean = (float)_samplesPitchTotal / _sampleCount;

                        //Volume:
                        sum = 0;
                        // Volume gets only the 95 band and the median, not an 80 band.
                        for (int i = 0; i < _samplesVolume.Length; i++)
                        {
                            sum += _samplesVolume[i];
                            if (sum > count95low && !_volume_Low95.HasValue)
                                _volume_Low95 = (float)(i / 10.0);
                            if (sum > count50high && !_volume_Median.HasValue)
                                _volume_Median = (float)(i / 10.0);
                            if (sum > count95high && !_volume_High95.HasValue)
                                _volume_High95 = (float)(i / 10.0);
                        }
                        _volume_Mean = (float)_samplesVolumeTotal / _sampleCount;
                    }
                    #endregion
                }
            }
            catch
            {
                Reset();
            }
        }

        /// <summary>
        /// Paused is left unchanged. The computed results are cleared outside the lock.
        /// </summary>
        public void Reset()
        {
            lock (this)
            {
                Array.Clear(_samplesVolume, 0, _samplesVolume.Length);
                Array.Clear(_samplesPitch, 0, _samplesPitch.Length);
                _sampleCount = 0;
                _samplesPitchTotal = 0;
                _samplesVolumeTotal = 0;
                _volume_Environment_Total = 0;
                _volume_Environment_Count = 0;
            }

            _volume_Environment_Mean = null;

            _pitch_High95 = null;
            _pitch_Low95 = null;
            _pitch_High80 = null;
            _pitch_Low80 = null;
            _pitch_Median = null;
            _pitch_Mean = null;

            _volume_High95 = null;
            _volume_Low95 = null;
            _volume_Median = null;
            _volume_Mean = null;
        }


        /// <summary>
        /// Only the first getter read after the interval recomputes, because that run restarts the
        /// stopwatch. Values read together within CALC_INTERVAL come from the same calculation.
        /// </summary>
        public float? Pitch_Average
        {
            get
            {
                Calculate();
                return _pitch_Mean;
            }
        }

        public float? Pitch_Median
        {
            get
            {
                Calculate();
                return _pitch_Median;
            }
        }

        public float? Pitch_High95
        {
            get
            {
                Calculate();
                return _pitch_High95;
            }
        }
        public float? Pitch_Low95
        {
            get
            {
                Calculate();
                return _pitch_Low95;
            }
        }
        public float? Pitch_High80
        {
            get
            {
                Calculate();
                return _pitch_High80;
            }
        }
        public float? Pitch_Low80
        {
            get
            {
                Calculate();
                return _pitch_Low80;
            }
        }

        public float? Volume_Average
        {
            get
            {
                Calculate();
                return _volume_Mean;
            }
        }

        public float? Volume_Median
        {
            get
            {
                Calculate();
                return _volume_Median;
            }
        }

        public float? Volume_High95
        {
            get
            {
                Calculate();
                return _volume_High95;
            }
        }
        public float? Volume_Low95
        {
            get
            {
                Calculate();
                return _volume_Low95;
            }
        }

        public float? Volume_Environment_Average
        {
            get
            {
                Calculate();
                return _volume_Environment_Mean;
            }
        }
    }
}
