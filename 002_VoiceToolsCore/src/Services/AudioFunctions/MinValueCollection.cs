/*
 * Tracks, for each of several indexes, the smallest positive value seen over a sliding time
 * window. Time is cut into slots of resolutionInMs each, kept in a ring: _values holds one minimum
 * per slot and index, and _valuesMin holds the minimum over all slots. Start picks the slot for
 * the current time and clears its old contents, then UpdateAndGet records values into that slot.
 * Start must run before the first UpdateAndGet, because the slot index begins at -1, which is not
 * a valid slot.
 */
using System;

namespace VoiceTools.Core.Services.AudioFunctions
{
    public class MinValueCollection
    {
        public float[,] _values;
        public float[] _valuesMin;
        private int _capacity;
        private int _resolutionInMs;

        private DateTime _startTime;

        private int _currentTimeIndex = -1;

        public MinValueCollection(int seconds, int resolutionInMs, int size)
        {
            _resolutionInMs = resolutionInMs;
            // One slot per period plus one; for example, 3 seconds at 100 ms gives 3000 / 100 + 1
            // = 31 slots.
            _capacity = (seconds * 1000) / resolutionInMs + 1;
            _values = new float[_capacity, size];
            _valuesMin = new float[size];
            _startTime = DateTime.UtcNow;

            for (int ix = 0; ix < _valuesMin.Length; ix++)
            {
                _valuesMin[ix] = float.MaxValue;

                for (int it = 0; it < _capacity; it++)
                {
                    _values[it, ix] = float.MaxValue;
                }
            }
        }

        public void Start()
        {
            // The slot is the count of elapsed periods wrapped by capacity; for example, 3250 ms
            // at 100 ms with 31 slots gives 32.5 % 31 = 1.5, truncated to slot 1.
            int lastIndex = (int)(DateTime.UtcNow.Subtract(_startTime).TotalMilliseconds / _resolutionInMs % _capacity);
            if (lastIndex == _currentTimeIndex)
            {
                return;
            }

            // A new period reuses the slot last filled one whole cycle ago: its values have expired.
            _currentTimeIndex = lastIndex;

            for (int ix = 0; ix < _valuesMin.Length; ix++)
            {
                // Exact equality holds when this slot supplied the overall minimum, so the minimum
                // is rebuilt from the other slots; cleared slots hold float.MaxValue and cannot
                // lower it.
                if (_valuesMin[ix] == _values[lastIndex, ix])
                {
                    _valuesMin[ix] = float.MaxValue;
                    _values[lastIndex, ix] = float.MaxValue;
                    for (int it = 0; it < _capacity; it++)
                    {
                        if (_values[it, ix] > 0 && _values[it, ix] < _valuesMin[ix])
                        {
                            _valuesMin[ix] = _values[it, ix];
                        }
                    }
                }
                else
                {
                    // Only the slot landed on is cleared; slots passed over since the previous
                    // call keep their values.
                    _values[lastIndex, ix] = float.MaxValue;
                }
            }
        }

        public float UpdateAndGet(float value, int index)
        {
            // Only positive values are kept. Zero or negative input changes nothing, and the
            // current minimum is returned.
            if (value < _values[_currentTimeIndex, index] && value > 0)
            {
                _values[_currentTimeIndex, index] = value;
                if (value < _valuesMin[index])
                {
                    _valuesMin[index] = value;
                }
            }

            return _valuesMin[index];
        }
    }
}
