/*
 * Keeps the user's app settings in memory and in Preferences. Each field reads its stored value,
 * or a default, when the service is constructed. Each setter updates the field and writes the same
 * key, while getters read only the field, so Preferences changes made by other code after
 * construction are not seen. Reset routes through the setters, so every restored value is written
 * back, and it also removes several ShownHelp keys.
 */
using System.Collections.Generic;
using VoiceTools.Core.Controls;
using VoiceTools.Core.Properties;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VoiceTools.Core.Services
{
    public class SettingsService : Interfaces.ISettingsService
    {
        /// <summary>
        /// Field initializers run before the constructor, so all settings are loaded as soon as an
        /// instance exists.
        /// </summary>
        bool _audio_NoiseCancelation = Preferences.Get("Audio_NoiseCancelation", false);

        int _audio_RecordTimeInSeconds = Preferences.Get("Audio_RecordTimeInSeconds", 10);
        bool _audio_HighSampleRate = Preferences.Get("Audio_HighSampleRate",true);
        bool _audio_UseBluetooth = Preferences.Get("Audio_UseBluetooth", true);
        bool _audio_LowPitchMode = Preferences.Get("Audio_LowPitchMode", false);

        int _phrases_RemindEveryX = Preferences.Get("Phrases_RemindEveryX", 10);
        bool _phrases_RemindBreath = Preferences.Get("Phrases_RemindBreath", false);
        bool _phrases_RemindWater = Preferences.Get("Phrases_RemindWater", true);
        /// <summary>
        /// Custom phrases are held as one string that is empty by default.
        /// </summary>
        string _phrases_CustomPhrases = Preferences.Get("Phrases_CustomPhrases", "");
        /// <summary>
        /// The resource text is the default whenever the key is absent.
        /// </summary>
        string _analyse_TextToRead = Preferences.Get("Analyse_TextToRead", Resources.Analyse_UI_TextToRead);
        bool _phrases_UseBasicPhrases = Preferences.Get("Phrases_UseBasicPhrases", true);
        bool _phrases_UseAdvancedPhrases = Preferences.Get("Phrases_UseAdvancedPhrases", true);
        bool _phrases_UseHarvardPhrases = Preferences.Get("Phrases_UseHarvardPhrases", false);
        bool _phrases_UseCustomPhrases = Preferences.Get("Phrases_UseCustomPhrases", true);

        int _pitch_RangeLow = Preferences.Get("Pitch_RangeLow", 50);
        int _pitch_RangeHigh = Preferences.Get("Pitch_RangeHigh", 500);
        bool _pitch_MeasureInNotes = Preferences.Get("Pitch_MeasureInNotes", true);
        bool _pitch_ShowGenderRange = Preferences.Get("Pitch_ShowGenderRange", true);
        bool _pitch_ShowTarget = Preferences.Get("Pitch_ShowTarget", false);
        int _pitch_TargetLow = Preferences.Get("Pitch_TargetLow", 175);
        int _pitch_TargetHigh = Preferences.Get("Pitch_TargetHigh", 230);

        bool _volume_ShowTarget = Preferences.Get("Volume_ShowTarget", false);
        int _volume_TargetLow = Preferences.Get("Volume_TargetLow", 50);
        int _volume_TargetHigh = Preferences.Get("Volume_TargetHigh", 70);

        /// <summary>
        /// Enums are stored as their int values and cast back on load; a missing key reads as 0.
        /// </summary>
        SpectrogramView.SpectrogramColorSchemeEnum _spectrogram_ColorScheme = (SpectrogramView.SpectrogramColorSchemeEnum)Preferences.Get("Spectrogram_ColorScheme", 0);
        SpectrogramView.SpectrogramScaleEnum _spectrogram_Scale = (SpectrogramView.SpectrogramScaleEnum)Preferences.Get("Spectrogram_Scale", 0);
        bool _spectrogram_ShowPitch = Preferences.Get("Spectrogram_ShowPitch", true);
        bool _spectrogram_ShowR1 = Preferences.Get("Spectrogram_ShowR1", false);
        bool _spectrogram_ShowR2 = Preferences.Get("Spectrogram_ShowR2", false);
        public SettingsService(	)
        {
         

        }

        /// <summary>
        /// Assigns through the properties, so each value below is also saved to Preferences.
        /// </summary>
        public void Reset()
        {
            Audio_HighSampleRate = true;
            Audio_RecordTimeInSeconds = 10;
            Audio_NoiseCancelation = true;
            Audio_UseBluetooth = true;
            Audio_LowPitchMode = false;

            Pitch_RangeHigh = 500;
            Pitch_RangeLow = 50;
            Pitch_MeasureInNotes = true;
            Pitch_ShowGenderRange = true;
            Pitch_ShowTarget = false;
            Pitch_TargetHigh = 230;
            Pitch_TargetLow = 175;

            Phrases_RemindBreath = false;
            Phrases_RemindWater = true;
            Phrases_RemindEveryX = 10;
            Phrases_CustomPhrases = "";
            Phrases_UseAdvancedPhrases = true;
            Phrases_UseBasicPhrases = true;
            Phrases_UseHarvardPhrases = false;
            Phrases_UseCustomPhrases = true;

            Volume_ShowTarget = false;
            Volume_TargetHigh = 70;
            Volume_TargetLow = 50;

            // Reset names these enum members directly, while a first load casts the stored int.
            Spectrogram_ColorScheme = SpectrogramView.SpectrogramColorSchemeEnum.Plasma;
            Spectrogram_Scale = SpectrogramView.SpectrogramScaleEnum.ERB;
            Spectrogram_ShowPitch = true;
            Spectrogram_ShowR1 = false;
            Spectrogram_ShowR2 = false;

            // Removing the keys means a later Preferences.Get for them returns its caller's
            // default.
            Preferences.Remove("ShownHelp_Help_Pitch_01");
            Preferences.Remove("ShownHelp_Help_Spectrogram_01");
            Preferences.Remove("ShownHelp_Help_Stats_01");
            Preferences.Remove("ShownHelp_Help_Tone_01");
            Preferences.Remove("ShownHelp_Help_Volume_01");
            Preferences.Remove("ShownHelp_Help_Volume_01");
        }




        #region Audio
        /// <summary>
        /// Record length in seconds, 10 by default; the setter does not check the range.
        /// </summary>
        public int Audio_RecordTimeInSeconds
        {
            get => _audio_RecordTimeInSeconds;
            set
            {
                _audio_RecordTimeInSeconds = value;
                Preferences.Set("Audio_RecordTimeInSeconds",value);
            }
        }
        public bool Audio_HighSampleRate
        {
            get => _audio_HighSampleRate;
            set
            {
                _audio_HighSampleRate = value;
                Preferences.Set("Audio_HighSampleRate", value);
            }
        }

        /// <summary>
        /// Every property below follows the same pattern: the setter stores the value, then writes
        /// it under the key of the same name.
        /// </summary>
        public bool Audio_NoiseCancelation
        {
            get => _audio_NoiseCancelation;
            set
            {
                _audio_NoiseCancelation = value;
                Preferences.Set("Audio_NoiseCancelation", value);
            }
   
        }

        public bool Audio_UseBluetooth
        {
            get => _audio_UseBluetooth;
            set
            {
                _audio_UseBluetooth = value;
                Preferences.Set("Audio_UseBluetooth", value);
            }

        }

        /// <summary>
        /// This only records the choice; loading audio in low-pitch mode happens elsewhere.
        /// </summary>
        public bool Audio_LowPitchMode
        {
            get => _audio_LowPitchMode;
            set
            {
                _audio_LowPitchMode = value;
                Preferences.Set("Audio_LowPitchMode", value);
            }

        }

        #endregion

        #region Talk
        /// <summary>
        /// Reminder interval, 10 by default and not range-checked.
        /// </summary>
        public int Phrases_RemindEveryX
        {
            get => _phrases_RemindEveryX;
            set
            {
                _phrases_RemindEveryX = value;
                Preferences.Set("Phrases_RemindEveryX", value);
            }
        }
        public bool Phrases_RemindBreath
        {
            get => _phrases_RemindBreath;
            set
            {
                _phrases_RemindBreath = value;
                Preferences.Set("Phrases_RemindBreath", value);
            }
        }
        public bool Phrases_RemindWater
        {
            get => _phrases_RemindWater;
            set
            {
                _phrases_RemindWater = value;
                Preferences.Set("Phrases_RemindWater", value);
            }
        }

        public string Phrases_CustomPhrases
        {
            get => _phrases_CustomPhrases;
            set
            {
                _phrases_CustomPhrases = value;
                Preferences.Set("Phrases_CustomPhrases", value);
            }
        }

        /// <summary>
        /// A blank or whitespace value removes the key and falls back to the resource text, so that
        /// default is never written to Preferences.
        /// </summary>
        public string Analyse_TextToRead
        {
            get => _analyse_TextToRead;
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    Preferences.Remove("Analyse_TextToRead");
                    _analyse_TextToRead = Resources.Analyse_UI_TextToRead;
                } else
                {
                    _analyse_TextToRead = value;
                    Preferences.Set("Analyse_TextToRead", value);
                }
            }
        }

        /// <summary>
        /// Four flags pick the phrase sets; the setters allow all four to be false.
        /// </summary>
        public  bool Phrases_UseBasicPhrases {
         get =>   _phrases_UseBasicPhrases;
            set
            {
                _phrases_UseBasicPhrases = value;
                Preferences.Set("Phrases_UseBasicPhrases", value);
            }
        }
        public bool Phrases_UseAdvancedPhrases
        {
         get => _phrases_UseAdvancedPhrases;
            set
            {
                _phrases_UseAdvancedPhrases = value;
                Preferences.Set("Phrases_UseAdvancedPhrases", value);
            }
        }
        public bool Phrases_UseHarvardPhrases {
            get => _phrases_UseHarvardPhrases;
            set
            {
                _phrases_UseHarvardPhrases = value;
                Preferences.Set("Phrases_UseHarvardPhrases", value);
            }
        }
        public bool Phrases_UseCustomPhrases {
            get => _phrases_UseCustomPhrases;
            set
            {
                _phrases_UseCustomPhrases = value;
                Preferences.Set("Phrases_UseCustomPhrases", value);
            }
        }


        #endregion
        #region Pitch

        /// <summary>
        /// Low and high bounds are set separately, and neither setter checks that low stays below
        /// high.
        /// </summary>
        public int Pitch_RangeLow
        {
            get => _pitch_RangeLow;
            set
            {
                _pitch_RangeLow = value;
                Preferences.Set("Pitch_RangeLow", value);
            }
        }

        public int Pitch_RangeHigh
        {
            get => _pitch_RangeHigh;
            set
            {
                _pitch_RangeHigh = value;
                Preferences.Set("Pitch_RangeHigh", value);
            }
        }

        public bool Pitch_MeasureInNotes
        {
            get => _pitch_MeasureInNotes;
            set
            {
                _pitch_MeasureInNotes = value;
                Preferences.Set("Pitch_MeasureInNotes", value);
            }
        }

        public bool Pitch_ShowGenderRange
        {
            get => _pitch_ShowGenderRange;
            set
            {
                _pitch_ShowGenderRange = value;
                Preferences.Set("Pitch_ShowGenderRange", value);
            }
        }

        public bool Pitch_ShowTarget
        {
            get => _pitch_ShowTarget;
            set
            {
                _pitch_ShowTarget = value;
                Preferences.Set("Pitch_ShowTarget", value);
            }
        }
        /// <summary>
        /// Target band of 175 to 230 by default, with the same lack of ordering checks as the
        /// range.
        /// </summary>
        public int Pitch_TargetLow
        {
            get => _pitch_TargetLow;
            set
            {
                _pitch_TargetLow = value;
                Preferences.Set("Pitch_TargetLow", value);
            }
        }

        public int Pitch_TargetHigh
        {
            get => _pitch_TargetHigh;
            set
            {
                _pitch_TargetHigh = value;
                Preferences.Set("Pitch_TargetHigh", value);
            }
        }

        #endregion
        #region Volume

   
        /// <summary>
        /// Volume target flag and band (50 to 70 by default), stored like the pitch target.
        /// </summary>
        public bool Volume_ShowTarget
        {
            get => _volume_ShowTarget;
            set
            {
                _volume_ShowTarget = value;
                Preferences.Set("Volume_ShowTarget", value);
            }
        }

        public int Volume_TargetLow
        {
            get => _volume_TargetLow;
            set
            {
                _volume_TargetLow = value;
                Preferences.Set("Volume_TargetLow", value);
            }
        }

        public int Volume_TargetHigh
        {
            get => _volume_TargetHigh;
            set
            {
                _volume_TargetHigh = value;
                Preferences.Set("Volume_TargetHigh", value);
            }
        }
        #endregion

        #region Spectrogram
        public SpectrogramView.SpectrogramColorSchemeEnum Spectrogram_ColorScheme {
            get => _spectrogram_ColorScheme;
            set
            {
                _spectrogram_ColorScheme = value;
                // Written as int so the load-time cast can read it back.
                Preferences.Set("Spectrogram_ColorScheme", (int)value);
            }
        }
        public SpectrogramView.SpectrogramScaleEnum Spectrogram_Scale
        {
            get => _spectrogram_Scale;
            set
            {
                _spectrogram_Scale = value;
                Preferences.Set("Spectrogram_Scale", (int)value);
            }
        }



        public bool Spectrogram_ShowPitch
        {
            get => _spectrogram_ShowPitch;
            set
            {
                _spectrogram_ShowPitch = value;
                Preferences.Set("Spectrogram_ShowPitch", value);
            }
        }

        /// <summary>
        /// ShowR1 and ShowR2 are both off by default and in Reset.
        /// </summary>
        public bool Spectrogram_ShowR1
        {
            get => _spectrogram_ShowR1;
            set
            {
                _spectrogram_ShowR1 = value;
                Preferences.Set("Spectrogram_ShowR1", value);
            }
        }

        public bool Spectrogram_ShowR2
        {
            get => _spectrogram_ShowR2;
            set
            {
                _spectrogram_ShowR2 = value;
                Preferences.Set("Spectrogram_ShowR2", value);
            }
        }
        #endregion
    }
}
