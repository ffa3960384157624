/*
 * One harmonic measurement: TimeStamp, F0, a 40-value RawData array and H1–H3. Add, Subtract and
 * Average combine these element by element so a running total and its mean can be kept, and none
 * of them touch TimeStamp. The other snapshot's RawData must have at least 40 entries.
 */
using System;

namespace VoiceTools.Core.Models
{
    public class SnapShot_Harmonic
    {
        public const double RAWDATA_INCREMENT = 0.1;

        public DateTime TimeStamp { get; set; }
        public double F0 { get; set; }

        public float[] RawData = new float[40];

        public float H1 { get; set; }

        public float H2 { get; set; }

        public float H3 { get; set; }

        public void Add(ref SnapShot_Harmonic data)
        {
            for (int i = 0; i < RawData.Length; i++)
            {
                RawData[i] += data.RawData[i];
            }
            F0 += data.F0;
            H1 += data.H1;
            H2 += data.H2;
            H3 += data.H3;
        }

        public void Subtract(ref SnapShot_Harmonic data)
        {
            for (int i = 0; i < RawData.Length; i++)
            {
                RawData[i] -= data.RawData[i];
            }
            F0 -= data.F0;
            H1 -= data.H1;
            H2 -= data.H2;
            H3 -= data.H3;
        }

        /// <summary>
        /// Overwrites this instance with data divided by count, so it can serve as a reusable
        /// result holder.
        /// </summary>
        public void Average(ref SnapShot_Harmonic data, int count)
        {
            F0 = data.F0 / count;
            for (int i = 0; i < RawData.Length; i++)
            {
                RawData[i] = data.RawData[i] / count;
            }
            H1 = data.H1 / count;
            H2 = data.H2 / count;
            H3 = data.H3 / count;
        }
    }
}
