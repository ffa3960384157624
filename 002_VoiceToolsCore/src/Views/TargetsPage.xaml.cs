/*
 * Code-behind for a compiled XAML page whose constructor only builds the XAML-defined view.
 */
using VoiceTools.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VoiceTools.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TargetsPage : ContentPage
    {
        public TargetsPage()
        {
            InitializeComponent();
        }
    }
}
