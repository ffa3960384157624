using System.Linq;
using VoiceTools.Core;
using VoiceTools.Core.Services.Interfaces;
using VoiceTools.Core.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace VoiceTools.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsToTheTabsWithThePitchTabShowingThePitchHeard()
        {
            using var app = AndroidApp.Start(Audio.Voice(220));

            Assert.IsType<MainPageAndroid>(Application.Current.MainPage);
            Assert.IsType<PitchPage>(Screen.CurrentPage);
            var data = Ioc.Resolve<IDataService>();
            AndroidApp.WaitFor(() => data.SnapShots_Pitch.AverageOverLast(2000) > 0);
            Assert.InRange(data.SnapShots_Pitch.AverageOverLast(2000), 210, 230);
        }
    }
}
