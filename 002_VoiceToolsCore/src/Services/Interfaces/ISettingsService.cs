/*
 * Settings read by the audio, phrase, pitch, volume and spectrogram features; Reset restores their
 * defaults. Phrase settings are read on every GetText call, and spectrogram settings on every
 * painted frame.
 */
using VoiceTools.Core.Controls;

namespace VoiceTools.Core.Services.Interfaces
{
    public interface ISettingsService
    {
        void Reset();

        /// <summary>
        /// The time span that the spectrogram width covers, multiplied by 1000 to give milliseconds
        /// when drawing.
        /// </summary>
        int Audio_RecordTimeInSeconds { get; set; }
        bool Audio_HighSampleRate { get; set; }
        bool Audio_NoiseCancelation { get; set; }
        bool Audio_UseBluetooth { get; set; }
        bool Audio_LowPitchMode { get; set; }

        /// <summary>
        /// A value of 0 or less turns reminders off; with 3, every third GetText call gives a
        /// reminder when a reminder source is on.
        /// </summary>
        int Phrases_RemindEveryX { get; set; }
        bool Phrases_RemindBreath { get; set; }
        bool Phrases_RemindWater { get; set; }
        string Phrases_CustomPhrases { get; set; }
        string Analyse_TextToRead { get; set; }
        bool Phrases_UseBasicPhrases { get; set; }
        bool Phrases_UseAdvancedPhrases { get; set; }
        bool Phrases_UseHarvardPhrases { get; set; }
        bool Phrases_UseCustomPhrases { get; set; }

        int Pitch_RangeLow { get; set; }
        int Pitch_RangeHigh { get; set; }
        bool Pitch_ShowGenderRange { get; set; }
        bool Pitch_ShowTarget { get; set; }
        int Pitch_TargetLow { get; set; }
        int Pitch_TargetHigh { get; set; }

        bool Volume_ShowTarget { get; set; }
        int Volume_TargetLow { get; set; }
        int Volume_TargetHigh { get; set; }

        /// <summary>
        /// Read on each frame, so a change shows on the next paint.
        /// </summary>
        SpectrogramView.SpectrogramColorSchemeEnum Spectrogram_ColorScheme { get; set; }
        SpectrogramView.SpectrogramScaleEnum Spectrogram_Scale { get; set; }
        bool Spectrogram_ShowPitch { get; set; }
        bool Spectrogram_ShowR1 { get; set; }
        bool Spectrogram_ShowR2 { get; set; }
    }
}
