/*
 * Base view model that provides property-change notification and a RenderLoopEnabled flag.
 * Appearing sets the flag and Disappearing clears it, notifying each time, and derived pages read
 * it to skip periodic refreshes while hidden.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace VoiceTools.Core.ViewModels
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With no argument, CallerMemberName fills in the calling member's name, so a property
        /// setter can notify about itself; passing a name notifies for that property instead.
        /// </summary>
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool RenderLoopEnabled { get; set; }

        public virtual void Appearing()
        {
            RenderLoopEnabled = true;
            RaisePropertyChanged(nameof(RenderLoopEnabled));
        }

        public virtual void Disappearing()
        {
            RenderLoopEnabled = false;
            RaisePropertyChanged(nameof(RenderLoopEnabled));
        }
    }
}
