/*
 * One spectrogram frame's values together with the time it was taken.
 */
using System;

namespace VoiceTools.Core.Models
{
    public class SnapShot_Spectrogram
    {
        public float[] Data { get; set; }

        public DateTime TimeStamp { get; set; }
    }
}
