/*
 * A Shell page built from compiled XAML, whose appearing and navigating overrides only pass
 * through to the base Shell.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using VoiceTools.Core.Properties;

namespace VoiceTools.Core.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainPageAndroid : Shell
	{
		public MainPageAndroid()
		{
			// Builds the XAML-declared content into this Shell.
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

		protected override void OnNavigating(ShellNavigatingEventArgs args)
		{
			base.OnNavigating(args);
		}
	}
}
