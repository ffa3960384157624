/*
 * Tabbed page whose tabs and content come from its build-compiled XAML markup.
 */
using Xamarin.Forms.Xaml;

namespace VoiceTools.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPageiOS : Xamarin.Forms.TabbedPage
    {
        public MainPageiOS()
        {
            // Builds the children declared in the XAML.
            InitializeComponent();
        }
    }
}
