/*
 * Offers the lifetime advert-removal purchase, an advert choice stored in Preferences, and the
 * privacy policy, and every action closes the modal page. Load fills the purchase button's text
 * with the store price.
 */
using System.Threading.Tasks;
using VoiceTools.Core.Services;
using VoiceTools.Core.Services.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VoiceTools.Core.ViewModels
{
    /// <summary>
    /// Bound by PurchasePromptPage and PurchasePromptEUPage. Each choice closes the modal page.
    /// </summary>
    public class PurchasePromptViewModel : ViewModelBase
    {
        public const string PRIVACY_POLICY_URL = "https://voiceapp.example/privacy";

        IPurchaseService _purchaseService;

        public PurchasePromptViewModel(IPurchaseService purchaseService)
        {
            _purchaseService = purchaseService;
        }

        /// <summary>
        /// Null until Load finds a price.
        /// </summary>
        public string LifeTimeButtonText { get; private set; }

        /// <summary>
        /// Fetches the lifetime price; false when the store gives none.
        /// </summary>
        public async Task<bool> Load()
        {
            var price = await _purchaseService.RemoveAdverts_PriceAsync();
            // With no price, the text is left unset and the false result lets the caller act on
            // it.
            if (string.IsNullOrEmpty(price))
            {
                return false;
            }
            LifeTimeButtonText = $"{Properties.Resources.Settings_UI_Actions_RemoveAdverts} ({price})";
            RaisePropertyChanged(nameof(LifeTimeButtonText));
            return true;
        }

        public Command Command_PurchaseLifetime => new Command(async () =>
        {
            await CloseAsync();
            await _purchaseService.RemoveAdverts_PurchaseAsync();
        });

        // Outside the EU, accepted adverts are served personalised.
        public Command Command_ShowAds => new Command(async () => await ChooseAdsAsync(true));

        /// <summary>
        /// The personalised and non-personalised choices differ only in the flag they store.
        /// </summary>
        public Command Command_ShowAdsPersonalised => new Command(async () => await ChooseAdsAsync(true));

        public Command Command_ShowAdsNonPersonalised => new Command(async () => await ChooseAdsAsync(false));

        public Command Command_ShowPrivacyPolicy => new Command(async () =>
        {
            await CloseAsync();
            Device.OpenUri(new System.Uri(PRIVACY_POLICY_URL));
        });

        async Task ChooseAdsAsync(bool personalised)
        {
            // The choice is stored before the page closes.
            Preferences.Set(PurchaseService.SETTING_ADMOB_PERSONALISED, personalised);
            await CloseAsync();
        }

        /// <summary>
        /// Runs on the main thread and pops only when a modal page is open, so a second call with
        /// nothing to pop does nothing.
        /// </summary>
        Task CloseAsync() => MainThread.InvokeOnMainThreadAsync(async () =>
        {
            if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
            {
                await Application.Current.MainPage.Navigation.PopModalAsync();
            }
        });
    }
}
