/*
 * Exposes the stored custom-phrases text for binding, reading and writing it directly through the
 * settings service and raising a change notice on each write.
 */
using VoiceTools.Core.Services.Interfaces;

namespace VoiceTools.Core.ViewModels
{
    public class SettingsCustomPhrasesViewModel : ViewModelBase
    {
        ISettingsService _settingsService;

        public SettingsCustomPhrasesViewModel(ISettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        public string CustomPhrases
        {
            get => _settingsService.Phrases_CustomPhrases;
            set
            {
                // The service is written before the notification, so listeners reread the new
                // value.
                _settingsService.Phrases_CustomPhrases = value;
                RaisePropertyChanged();
            }
        }
    }
}
