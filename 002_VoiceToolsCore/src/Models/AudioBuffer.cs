/*
 * Holds 16-bit samples with a write position, Offset, that a writer advances through Increment.
 * Increment moves only the counters and never touches Buffer. Length counts valid samples up to
 * bufferSize. Once Offset runs more than maxIncrement past Length, OffsetEnd records where data
 * ends and Offset wraps to 0. The CopyDataTo overloads return the newest len samples ending at
 * Offset, joining the tail segment that ends at OffsetEnd with the head segment [0, Offset) when
 * they span the wrap.
 */
using System;

namespace VoiceTools.Core.Models
{
    public class AudioBuffer
    {
        /// <summary>
        /// When true, IsFull never reports full and the buffer keeps wrapping.
        /// </summary>
        public bool Cyclic = true;
        public short[] Buffer;
        public int Offset;
        public int OffsetEnd;

        public int Length;

        public DateTime LastTimeStamp;

        int _maxIncrement;
        int _bufferSize;
        int _bufferSizeExtra;
        bool _newData;

        public AudioBuffer(int bufferSize, int maxIncrement)
        {
            _bufferSize = bufferSize;
            _maxIncrement = maxIncrement;
            // Spare room past bufferSize lets writes continue up to the wrap point. With
            // bufferSize 1000 and maxIncrement 100 the array holds 1300, and the wrap happens at
            // Offset 1200.
            _bufferSizeExtra = bufferSize + maxIncrement * 3;
            this.Buffer = new short[_bufferSizeExtra];
            this.Offset = 0;
            this.Length = 0;
        }

        public int GetIncrementSize(int prefered)
        {
            return Math.Min(prefered, _maxIncrement);
        }

        public bool IsFull()
        {
            // Only a non-cyclic buffer can fill. It reports full once fewer than maxIncrement
            // slots remain below bufferSize.
            if (Cyclic)
                return false;

            if (Length >= _bufferSize - _maxIncrement)
                return true;

            return false;
        }

        public void Increment(int size)
        {
            // A larger step could overrun the spare space past the wrap point.
            if (size > _maxIncrement)
                throw new ArgumentException("Cannot increase offset by more than the maximum increment value");

            this.Offset += size;
            if (Length < _bufferSize)
            {
                Length += size;
                if (Length >= _bufferSize)
                    Length = _bufferSize;
            }

            // Trace with 1000/100: after 11 steps of 100, Offset=1100 and Length=1000, a gap of
            // 100, so no wrap. The 12th step gives a gap of 200, so OffsetEnd=1200 and Offset=0.
            if (this.Offset - Length > _maxIncrement)
            {
                this.OffsetEnd = this.Offset;
                this.Offset = 0;
            }

            _newData = true;
        }

        /// <summary>
        /// Consumes the flag. It reports true at most once per Increment, and only once Length
        /// exceeds windowSize; a false result does not clear it.
        /// </summary>
        public bool HasNewData(uint windowSize)
        {
            if (!_newData || Length <= windowSize)
                return false;
            _newData = false;
            return true;
        }

        /// <summary>
        /// Clears only the counters and the flag. Old sample values stay in Buffer, and
        /// LastTimeStamp is kept.
        /// </summary>
        public void Reset()
        {
            this.Offset = 0;
            this.Length = 0;
            this.OffsetEnd = 0;
            _newData = false;
        }

        public short[] ToArray()
        {
            var results = new short[Length];
            CopyDataTo(results, Length);

            return results;
        }

        /// <summary>
        /// Reads len*skip samples back from Offset and writes every skip-th one, so destination
        /// needs at least len slots.
        /// </summary>
        public void CopyDataTo(float[] destination, int len, int skip)
        {
            var offset = Offset;
            var offsetEnd = OffsetEnd;
            len *= skip;
            var destinationOffset = 0;
            if (offset - len < 0)
            {
                // into two sections
                int startPos = offsetEnd - len + offset;
                for (int i = startPos; i < offsetEnd; i += skip)
                {
                    destination[destinationOffset] = Buffer[i];
                    destinationOffset++;
                }
                for (int i = offset % skip; i < offset; i += skip)
                {
                    destination[destinationOffset] = this.Buffer[i];
                    destinationOffset++;
                }
            }
            else
            {
                for (int i = offset - len; i < offset; i += skip)
                {
                    destination[destinationOffset] = this.Buffer[i];
                    destinationOffset++;
                }
            }
        }

        public void CopyDataTo(float[] destination, int len)
        {
            var offset = Offset;
            var offsetEnd = OffsetEnd;
            var destinationOffset = 0;
            if (offset - len < 0)
            {
                // into two sections
                int startPos = offsetEnd - len + offset;
                for (int i = startPos; i < offsetEnd; i++)
                {
                    destination[destinationOffset] = Buffer[i];
                    destinationOffset++;
                }
                for (int i = 0; i < offset; i++)
                {
                    destination[destinationOffset] = this.Buffer[i];
                    destinationOffset++;
                }
            }
            else
            {
                for (int i = offset - len; i < offset; i++)
                {
                    destination[destinationOffset] = this.Buffer[i];
                    destinationOffset++;
                }
            }
        }

        /// <summary>
        /// Array.Copy works by segment lengths: len-offset samples from the tail, then offset from
        /// the head. T must accept a widening copy from short.
        /// </summary>
        public void CopyDataTo<T>(T[] destination, int len)
        {
            var offset = Offset;
            var offsetEnd = OffsetEnd;
            if (offset - len < 0)
            {
                // into two sections
                Array.Copy(Buffer, offsetEnd - len + offset, destination, 0, len - offset);
                Array.Copy(Buffer, 0, destination, len - offset, offset);
            }
            else
            {
                Array.Copy(Buffer, offset - len, destination, 0, len);
            }
        }
    }
}
