/*
 * Shows pitch and volume statistics from the shared data service as formatted text. A one-second
 * timer started in the constructor re-notifies every statistic while the page is showing, so the
 * labels reread getters that format the service's current values. Appearing starts capture with
 * pitch analysis on and spectrum and resonance off. The reset and pause commands act on the
 * service's Stats object and then refresh the text they affect.
 */
using System;
using System.Runtime.CompilerServices;
using VoiceTools.Core.Properties;
using VoiceTools.Core.Services.Interfaces;
using Xamarin.Forms;

namespace VoiceTools.Core.ViewModels
{
    public class StatisticsViewModel : CommonViewModel
    {
        public StatisticsViewModel(IDataService dataService, IAnalyticsService analyticsService, IReviewService reviewService) : base(dataService, analyticsService, reviewService, "Stats")
        {
            // Returning true keeps Device.StartTimer firing every second for the life of this
            // object; when RenderLoopEnabled is false, a tick only skips the refresh.
            Device.StartTimer(new TimeSpan(0, 0, 1), () =>
            {
                if (this.RenderLoopEnabled == false) return true;

                this.RaisePropertyChanged("Pitch_Median");
                this.RaisePropertyChanged("Pitch_Mean");
                this.RaisePropertyChanged("Pitch_Low95");
                this.RaisePropertyChanged("Pitch_High95");

                this.RaisePropertyChanged("Volume_Environment");
                this.RaisePropertyChanged("Volume_Mean");
                this.RaisePropertyChanged("Volume_Median");
                this.RaisePropertyChanged("Volume_Low95");
                this.RaisePropertyChanged("Volume_High95");

                return true;
            });
        }

        public override void Appearing()
        {
            base.Appearing();

            _dataService.Start();
            _dataService.Calculate_Pitch = true;
            _dataService.Calculate_Spectrum = false;
            _dataService.Calculate_Resonance = false;
        }
        public Command CommandReset
        {
            get
            {
                return new Command(() =>
                {
                    // Clears the statistics, then notifies at once so the page shows the reset
                    // values without waiting for the next timer tick.
                    _dataService.Stats.Reset();
                    RaisePropertyChanged("Pitch_Median");
                    RaisePropertyChanged("Pitch_Mean");
                    RaisePropertyChanged("Pitch_Low95");
                    RaisePropertyChanged("Pitch_High95");

                    RaisePropertyChanged("Volume_Environment");
                    RaisePropertyChanged("Volume_Mean");
                    RaisePropertyChanged("Volume_Median");
                    RaisePropertyChanged("Volume_Low95");
                    RaisePropertyChanged("Volume_High95");
                });
            }
        }
        public Command CommandPauseContinue
        {
            get
            {
                return new Command(() =>
                {
                    // Toggles pause, then re-notifies the button text, which PauseContinueText
                    // derives from the new Paused state.
                    _dataService.Stats.PauseContinue();
                    RaisePropertyChanged("PauseContinueText");
                });
            }
        }

        public string PauseContinueText => _dataService.Stats.Paused ? Resources.Statistics_Continue : Resources.Statistics_Pause;

        /// <summary>
        /// The custom format drops leading zeros, keeps one decimal and copies the unit as literal
        /// text. For example, 123.456 gives "123.5Hz", 0.04 gives ".0Hz", and 1234.5 still shows
        /// every integer digit as "1234.5Hz".
        /// </summary>
        public string Pitch_Median => string.Format("{0:###.0Hz}", _dataService.Stats.Pitch_Median);
        public string Pitch_Mean => string.Format("{0:###.0Hz}", _dataService.Stats.Pitch_Average);
        public string Pitch_Low95 => string.Format("{0:###.0Hz}", _dataService.Stats.Pitch_Low95);
        public string Pitch_High95 => string.Format("{0:###.0Hz}", _dataService.Stats.Pitch_High95);

        /// <summary>
        /// The volume strings use the same pattern with a "db" suffix, so 62.27 gives "62.3db".
        /// </summary>
        public string Volume_Environment => string.Format("{0:###.0db}", _dataService.Stats.Volume_Environment_Average);
        public string Volume_Mean => string.Format("{0:###.0db}", _dataService.Stats.Volume_Average);
        public string Volume_Median => string.Format("{0:###.0db}", _dataService.Stats.Volume_Median);
        public string Volume_Low95 => string.Format("{0:###.0db}", _dataService.Stats.Volume_Low95);
        public string Volume_High95 => string.Format("{0:###.0db}", _dataService.Stats.Volume_High95);
    }

}
