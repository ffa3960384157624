/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VoiceTools.Core.ViewModels;

namespace VoiceTools.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SentenceAndPlayControlView : ContentView
    {
        public SentenceAndPlayControlView()
        {
            // Builds the XAML-declared elements, so it must run before anything touches them.
            InitializeComponent();
        }
    }
}
