/*
 * Stores float samples in a ring of time slots. A timestamp maps to slot (ms since
 * _startTime)/ResolutionInMs, taken modulo RawDataLength, and several samples landing in one slot
 * are merged according to the consolidation mode. Zero means "no value": zero samples are never
 * written, ClearOldData zeroes the slots passed over since the last sample, and AverageOverLast
 * skips zeros. CalcRanges turns a moment into the range of absolute slot indices that enumeration
 * and averaging walk, and reads wrap into the ring with the same modulo.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace VoiceTools.Core.Models
{
    public class FloatDataModel : IEnumerable<float>
    {
        public enum ConsolidationModeEnum
        {
            Last,
            Average,
            ClosestToPrevious,
            Median
        }

        float _average_sum;
        int _average_count;
        int _average_index;
        float _closest_previous;
        int _closest_index;
        int _median_index;
        /// <summary>
        /// Collects the samples of the slot currently being filled so Median mode can re-sort them
        /// on each new sample.
        /// </summary>
        List<float> _median_Values = new List<float>();

        int _maxLength;
        ConsolidationModeEnum _consolidationMode;

        public float[] RawData;
        public int LastSampleIndex;
        public int Length;
        public DateTime LastSampleTime = DateTime.MinValue;
        public int RawDataLength;

        public int ResolutionInMs { get; private set; }
        public int TimeInSeconds { get; private set; }

        int _lastClearIndex;
        DateTime _startTime = DateTime.UtcNow;

        public FloatDataModel(int timeInSeconds, int extraTimeInMs, int resolutionInMs, ConsolidationModeEnum consolidationMode)
        {
            this.ResolutionInMs = resolutionInMs;
            this.TimeInSeconds = timeInSeconds;
            _consolidationMode = consolidationMode;
            // Example: 10 s, 500 ms extra and 50 ms resolution give 210 slots but a visible length
            // of 200. The spare slots let the ring hold more than one visible window.
            RawDataLength = (timeInSeconds * 1000 + extraTimeInMs) / resolutionInMs;
            RawData = new float[RawDataLength];
            _maxLength = (timeInSeconds * 1000) / resolutionInMs;
        }

        public int IndexFor(DateTime timeStamp)
        {
            return (int)((timeStamp.Subtract(_startTime).TotalMilliseconds) / this.ResolutionInMs);
        }

        /// <summary>
        /// end is the slot for timeStamp, capped at the last sample's slot. start goes back Length
        /// slots, but never more than one full ring. offset is the fractional slot plus the slots
        /// between end and now. Example at 50 ms resolution: now=1025 ms and last slot 18 give
        /// fIndex 20.5, end 18 and offset 2.5.
        /// </summary>
        public void CalcRanges(DateTime timeStamp, out int start, out int end, out float offset)
        {
            var length = Length; //This is to avoid changes to Length while this function is working
            var lastSampleIndex = LastSampleIndex; //This is to avoid changes to LastSampleIndex while this function is working

            var fIndex = (float)(timeStamp.Subtract(_startTime).TotalMilliseconds / this.ResolutionInMs);

            end = Math.Min((int)fIndex, lastSampleIndex);
            start = Math.Max(lastSampleIndex - length, ((int)fIndex) - RawDataLength);
            offset = fIndex % 1f + ((int)fIndex - end);
        }

        public void AddSample(DateTime timestamp, float sample)
        {
            // An absolute slot index. It becomes a ring position only after the modulo below.
            var index = IndexFor(timestamp);

            ClearOldData(timestamp);

            LastSampleIndex = index;  //This needds to happen after ClearOldData()
            // Length grows with elapsed slots until it reaches the visible window.
            Length = Math.Min(index, _maxLength);
            LastSampleTime = timestamp;

            index = index % RawDataLength;
            // A zero updates timing only. The slot keeps the zero that ClearOldData just wrote.
            if (sample == 0)
                return;
            switch (_consolidationMode)
            {
                case ConsolidationModeEnum.Last:
                    this.RawData[index] = sample;
                    break;
                case ConsolidationModeEnum.ClosestToPrevious:
                    // The first sample in a new slot is stored, and the previous slot's value is
                    // kept for comparison. Later samples in the same slot replace it only if
                    // closer to that value: with previous 200 and stored 240, a new 205 wins
                    // because 5 < 40.
                    if (_closest_index != index)
                    {
                        _closest_previous = RawData[_closest_index];
                        _closest_index = index;
                        RawData[index] = sample;
                    }
                    else if (_closest_previous == 0 || Math.Abs(_closest_previous - sample) < Math.Abs(_closest_previous - RawData[index]))
                    {
                        RawData[index] = sample;
                    }
                    break;
                case ConsolidationModeEnum.Average:
                    //Average
                    if (_average_index != index)
                    {
                        _average_index = index;
                        _average_count = 1;
                        _average_sum = sample;
                        RawData[index] = sample;
                    }
                    else
                    {
                        _average_count++;
                        _average_sum += sample;
                        RawData[index] = _average_sum / _average_count;
                    }
                    break;
                case ConsolidationModeEnum.Median:
                    //Median
                    if (_median_index != index)
                    {
                        _median_Values.Clear();
                        _median_index = index;
                        _median_Values.Add(sample);
                        RawData[index] = sample;
                    }
                    else
                    {
                        _median_Values.Add(sample);
                        _median_Values.Sort();
                        RawData[index] = _median_Values[_median_Values.Count / 2];
                    }
                    break;
            }
        }

        /// <summary>
        /// Restarts the clock and zeroes the ring. LastSampleIndex and LastSampleTime are left as
        /// they are.
        /// </summary>
        public void Reset()
        {
            this.Length = 0;
            _startTime = DateTime.UtcNow;
            _lastClearIndex = 0;
            for (int i = 0; i < RawDataLength; i++)
            {
                RawData[i] = 0;
            }
        }

        /// <summary>
        /// Zeroes slots from just after the last cleared one (or from the previous sample's slot)
        /// through the new timestamp's slot inclusive. Example: last clear ended at 11 and the new
        /// sample falls in slot 13, so slots 11–13 are zeroed.
        /// </summary>
        void ClearOldData(DateTime timeStamp)
        {
            var startIndex = Math.Max((int)(LastSampleTime.Subtract(_startTime).TotalMilliseconds / this.ResolutionInMs), _lastClearIndex);
            var endIndex = (int)(timeStamp.Subtract(_startTime).TotalMilliseconds / this.ResolutionInMs) + 1;
            _lastClearIndex = endIndex;

            for (int i = startIndex; i < endIndex; i++)
            {
                RawData[i % RawDataLength] = 0;
            }
        }

        /// <summary>
        /// The range is fixed when enumeration starts, using the current time. The end slot itself
        /// is not yielded.
        /// </summary>
        public IEnumerator<float> GetEnumerator()
        {
            CalcRanges(DateTime.UtcNow, out var start, out var end, out var offset);

            for (int i = start; i < end; i++)
            {
                yield return this.RawData[i % RawDataLength];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns 0 when the last sample is older than timeInMs or no slot in the window is
        /// non-zero. The window is timeInMs/ResolutionInMs slots ending before the last sample's
        /// slot; 500 ms at 50 ms resolution covers 10 slots.
        /// </summary>
        public float AverageOverLast(int timeInMs)
        {
            var ts = DateTime.UtcNow.Subtract(LastSampleTime).TotalMilliseconds;
            if (ts > timeInMs)
                return 0;

            CalcRanges(LastSampleTime, out var start, out var end, out var offset);
            start = Math.Max(start, end - timeInMs / ResolutionInMs);

            float total = 0;
            int count = 0;
            for (int i = start; i < end; i++)
            {
                var item = RawData[i % RawDataLength];
                if (item != 0)
                {
                    count++;
                    total += item;
                }
            }
            if (count == 0)
                return 0;
            return total / count;
        }
    }
}
