/*
 * Code-behind for a page compiled from XAML; its constructor only loads that markup and adds no
 * other logic.
 */
#pragma warning disable RECS0145 // Detects invalid XamlCompilationAttribute usage on methods where generating code behind is not possible

using VoiceTools.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VoiceTools.Core.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PurchasePromptEUPage : ContentPage
	{
		public PurchasePromptEUPage ()
		{
			// Builds the controls declared in the page's XAML; without this call the page would
			// display nothing.
			InitializeComponent ();
		}
	}
}
