/*
 * A layout placeholder for a banner advert that holds a size choice and separate Android and iOS
 * unit ID strings. It hides itself when the resolved purchase service reports that adverts were
 * removed.
 */
using VoiceTools.Core.Services.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace VoiceTools.Core.Controls
{
    [Preserve(AllMembers = true)]
    public class AdView : View
    {
        public enum AdSizeEnum
        {
            Standardbanner,
            LargeBanner,
            MediumRectangle,
            FullBanner,
            Leaderboard,
            SmartBannerPortrait,
        }
        public AdSizeEnum AdSize { get; set; } = AdSizeEnum.SmartBannerPortrait;

        public string AdUnitID_Android { get; set; }
        public string AdUnitID_iOS { get; set; }

        public static readonly BindableProperty ActiveProperty = BindableProperty.Create(nameof(Active), typeof(bool), typeof(AdView), propertyChanged: ActiveChanged);
        public bool Active
        {
            get { return (bool)GetValue(ActiveProperty); }
            set { SetValue(ActiveProperty, value); }
        }
        public static void ActiveChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        public AdView()
        {
            // ShowAd is read only once, here. A later change to RemoveAdverts does not update
            // IsVisible on an instance that already exists.
            IsVisible = ShowAd;
            HeightRequest = 50;
            Margin = new Thickness(0);
            BackgroundColor = Color.Black;
        }

        /// <summary>
        /// Resolves IPurchaseService from Ioc on every read, so that service must be registered
        /// before any AdView is constructed.
        /// </summary>
        public bool ShowAd => !Ioc.Resolve<IPurchaseService>().RemoveAdverts;
    }
}
