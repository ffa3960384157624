/*
 * Builds one DryIoc container and offers static helpers for resolving from it. Platform services
 * come from Xamarin's DependencyService through delegate registrations, while shared services,
 * pages and view models are built by the container. Initialise must run before any Resolve call,
 * because the helpers use Container directly and it stays null until then.
 */
namespace VoiceTools.Core
{
    using DryIoc;
    using Services;
    using Services.AudioFunctions;
    using Services.Interfaces;
    using ViewModels;
    using Views;
    using Xamarin.Forms;

    public static class Ioc
    {
        public static Container Container { get; set; }

        public static void Initialise()
        {
            // Repeat calls keep the first container and its registrations. Because the setter is
            // public, a container assigned beforehand also skips every registration below.
            if (Container != null)
            {
                return;
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                // Interpretation lets DryIoc resolve without compiling expressions at runtime,
                // which iOS does not allow.
                Container = new Container(Rules.Default.WithUseInterpretation());
            }
            else
            {
                Container = new Container();
            }

            // Register services
            Container.RegisterDelegate<IAudioManager>(
                r => DependencyService.Get<IAudioManager>(),
                reuse: Reuse.Singleton);

            // Each delegate runs only on the first resolve, and the singleton reuse caches its
            // result. The platform implementation must therefore be available from
            // DependencyService by then.
            Container.RegisterDelegate<IPermissionService>(
                r => DependencyService.Get<IPermissionService>(),
                reuse: Reuse.Singleton);

            // These concrete types are built by the container, with their constructor arguments
            // taken from the registrations here.
            Container.Register<IDataService, DataService>(reuse: Reuse.Singleton);
            Container.Register<IPhraseService, RandomTextService>(reuse: Reuse.Singleton);
            Container.Register<ISettingsService, SettingsService>(reuse: Reuse.Singleton);
            Container.Register<IReviewService, ReviewService>(reuse: Reuse.Singleton);
            Container.Register<IPurchaseService, PurchaseService>(reuse: Reuse.Singleton);
            Container.Register<IAnalyseService, AnalyseService>(reuse: Reuse.Singleton);

            Container.RegisterDelegate<IAdMobService>(
                r => DependencyService.Get<IAdMobService>(),
                reuse: Reuse.Singleton);

            Container.RegisterDelegate<IAnalyticsService>(
                r => DependencyService.Get<IAnalyticsService>(),
                reuse: Reuse.Singleton);

            // Audio Methods
            Container.RegisterDelegate<IAudioFunctionsService>(
                r => DependencyService.Get<IAudioFunctionsService>(),
                reuse: Reuse.Singleton);

            Container.RegisterDelegate<INativeAudioMethods>(
                r => DependencyService.Get<INativeAudioMethods>(),
                reuse: Reuse.Singleton);

            // Register Pages
            Container.Register<TestPage>(reuse: Reuse.Singleton);
            Container.Register<PitchPage>(reuse: Reuse.Singleton);
            Container.Register<SettingsPage>(reuse: Reuse.Singleton);
            Container.Register<StatisticsPage>(reuse: Reuse.Singleton);
            Container.Register<TonePage>(reuse: Reuse.Singleton);
            Container.Register<VolumePage>(reuse: Reuse.Singleton);
            Container.Register<SpectrogramPage>(reuse: Reuse.Singleton);

            // Register ViewModels
            Container.Register<SpectrogramViewModel>(reuse: Reuse.Singleton);
            Container.Register<HarmonicsViewModel>(reuse: Reuse.Singleton);
            Container.Register<ResonanceViewModel>(reuse: Reuse.Singleton);
            Container.Register<PitchViewModel>(reuse: Reuse.Singleton);
            Container.Register<InitViewModel>(reuse: Reuse.Singleton);
            Container.Register<VolumeViewModel>(reuse: Reuse.Singleton);
            Container.Register<StatisticsViewModel>(reuse: Reuse.Singleton);
            Container.Register<ToneViewModel>(reuse: Reuse.Singleton);
            Container.Register<TestViewModel>(reuse: Reuse.Singleton);
            Container.Register<HomeViewModel>(reuse: Reuse.Singleton);
            Container.Register<AnalyseViewModel>(reuse: Reuse.Singleton);
            Container.Register<PurchasePromptViewModel>(reuse: Reuse.Singleton);
            // No reuse is given, so this view model gets the container's default reuse instead of
            // the singleton used elsewhere.
            Container.Register<SettingsCustomPhrasesViewModel>();
            Container.Register<SettingsViewModel>(reuse: Reuse.Singleton);
        }

        public static object Resolve(System.Type type)
        {
            return Container.Resolve(type);
        }

        public static T Resolve<T>()
        {
            return Container.Resolve<T>();
        }

        public static T Resolve<T>(object parameter)
        {
            // The instance is registered under its runtime type, so it is only injected where T
            // asks for that exact type. A null parameter throws here. If T is a singleton that was
            // already built, the cached object comes back and the parameter is not used.
            Container.UseInstance(parameter.GetType(), parameter);
            return Container.Resolve<T>();
        }
    }
}
