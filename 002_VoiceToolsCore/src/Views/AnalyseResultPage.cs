/*
 * Displays analysis results bound to a supplied view model, removes the play-audio toolbar item
 * when the view model disallows it, and relays page appear and disappear events to the view model.
 */
using VoiceTools.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VoiceTools.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnalyseResultPage : ContentPage
    {
        public AnalyseResultPage(AnalyseResultViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;

            // Checked only at construction, so later changes to ShowPlayAudio don't restore the
            // removed item.
            if (!viewModel.ShowPlayAudio)
            {
                ToolbarItems.Remove(ToolBar_PlayAudio);
            }
        }

        /// <summary>
        /// BindingContext must stay a ViewModelBase, or these casts throw InvalidCastException.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ((ViewModelBase)BindingContext).Disappearing();
        }

        protected override void OnAppearing()
        {
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetHasBackButton(this, true);
            base.OnAppearing();
            ((ViewModelBase)BindingContext).Appearing();
        }
    }
}
