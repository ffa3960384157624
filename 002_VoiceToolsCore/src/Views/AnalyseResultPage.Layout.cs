/*
 * Builds the analysis result page in code: a toolbar play/stop item, then a header with a
 * frequency scale, result bar and pitch and gender bubbles, followed by pitch and volume statistic
 * rows and an email button in a scrolling grid. Every shown value and command comes from bindings
 * to the page's binding context. Tappable elements pass their help text as the parameter to that
 * context's ShowInfoCommand.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VoiceTools.Core.Controls;
using VoiceTools.Core.Controls.Effects;
using AppResources = VoiceTools.Core.Properties.Resources;

using Xamarin.Essentials;

namespace VoiceTools.Core.Views
{
    public partial class AnalyseResultPage : ContentPage
    {
        private ToolbarItem ToolBar_PlayAudio;

        /// <summary>
        /// Attached as tap help to the average, median, high and low volume values, but not to the
        /// environment row.
        /// </summary>
        private const string VolumeInfo = "The value in brackets is minus the environmental volume.";

        private void InitializeComponent()
        {
            Title = AppResources.AnalyseResult_UI_Title;
            Shell.SetNavBarIsVisible(this, true);
            BackgroundColor = ResourceColor("primary_light");

            ToolBar_PlayAudio = new ToolbarItem();
            ToolBar_PlayAudio.SetBinding(MenuItem.IconImageSourceProperty, "AudioPlayStopImage");
            ToolBar_PlayAudio.SetBinding(MenuItem.CommandProperty, "AudioPlayStopCommand");
            ToolbarItems.Add(ToolBar_PlayAudio);

            var grid = new Grid { Padding = new Thickness(0) };
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(250) });
            for (int row = 1; row < 14; row++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Header with frequency scale, pitch bar and result bubbles
            var header = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(8),
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = ResourceColor("primary_dark")
            };
            Grid.SetRow(header, 0);
            Grid.SetColumn(header, 0);
            Grid.SetColumnSpan(header, 4);

            var centered = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            var content = new StackLayout { Orientation = StackOrientation.Horizontal };

            var scale = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            scale.Children.Add(new Label
            {
                TextColor = ResourceColor("primary_light"),
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.End,
                Text = "350Hz"
            });
            scale.Children.Add(new Label
            {
                TextColor = ResourceColor("primary_light"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.End,
                HorizontalTextAlignment = TextAlignment.End,
                Text = "50Hz"
            });
            content.Children.Add(scale);

            var bar = new AnalyseResultBarView
            {
                WidthRequest = 30,
                Margin = new Thickness(0, 0, 32, 0)
            };
            bar.SetBinding(AnalyseResultBarView.AnalyseDataProperty, "Model");
            bar.BackgroundColor = ResourceColor("primary_light");
            AddInfoTap(bar, AppResources.Help_Analyse_Bar);
            content.Children.Add(bar);

            var bubbles = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical
            };

            var pitchHolder = new StackLayout();
            var pitchBubble = new Label
            {
                HeightRequest = 100,
                WidthRequest = 100,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                BackgroundColor = ResourceColor("primary_light"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            pitchBubble.SetBinding(Label.TextProperty, "Pitch_Average");
            pitchBubble.Effects.Add(new RoundEffect());
            AddInfoTap(pitchBubble, AppResources.Help_Analyse_BubblePitch);
            pitchHolder.Children.Add(pitchBubble);
            bubbles.Children.Add(pitchHolder);

            var genders = new StackLayout { Orientation = StackOrientation.Horizontal };
            genders.SetBinding(VisualElement.IsVisibleProperty, "ShowGenderSpecific");
            genders.Children.Add(CreateGenderBubble("PercentFemaleSize", "gender_female", "PercentFemale",
                AppResources.Help_Analyse_BubbleFemale, AppResources.AnalyseResult_UI_Female));
            genders.Children.Add(CreateGenderBubble("PercentMaleSize", "gender_male", "PercentMale",
                AppResources.Help_Analyse_BubbleMale, AppResources.AnalyseResult_UI_Male));
            bubbles.Children.Add(genders);

            content.Children.Add(bubbles);
            centered.Children.Add(content);
            header.Children.Add(centered);
            grid.Children.Add(header);

            // Pitch statistics
            var pitchTitle = AddGridLabel(grid, 2, 1);
            Grid.SetColumnSpan(pitchTitle, 3);
            pitchTitle.Text = AppResources.AnalyseResult_UI_Stats_Pitch;

            AddGridLabel(grid, 3, 2).Text = AppResources.AnalyseResult_UI_Stats_Pitch_Average;
            AddGridLabel(grid, 3, 3).SetBinding(Label.TextProperty, "Pitch_Average");
            AddGridLabel(grid, 4, 2).Text = AppResources.AnalyseResult_UI_Stats_Pitch_Median;
            AddGridLabel(grid, 4, 3).SetBinding(Label.TextProperty, "Pitch_Median");
            AddGridLabel(grid, 5, 2).Text = AppResources.AnalyseResult_UI_Stats_Pitch_High95;
            AddGridLabel(grid, 5, 3).SetBinding(Label.TextProperty, "Pitch_High95");
            AddGridLabel(grid, 6, 2).Text = AppResources.AnalyseResult_UI_Stats_Pitch_Low95;
            AddGridLabel(grid, 6, 3).SetBinding(Label.TextProperty, "Pitch_Low95");

            // Volume statistics
            var volumeTitle = AddGridLabel(grid, 7, 1);
            Grid.SetColumnSpan(volumeTitle, 3);
            volumeTitle.Text = AppResources.AnalyseResult_UI_Stats_Volume;

            AddGridLabel(grid, 8, 2).Text = AppResources.AnalyseResult_UI_Stats_Volume_Average;
            var volumeAverage = AddGridLabel(grid, 8, 3);
            volumeAverage.SetBinding(Label.TextProperty, "Volume_Average");
            AddInfoTap(volumeAverage, VolumeInfo);

            AddGridLabel(grid, 9, 2).Text = AppResources.AnalyseResult_UI_Stats_Volume_Median;
            var volumeMedian = AddGridLabel(grid, 9, 3);
            volumeMedian.SetBinding(Label.TextProperty, "Volume_Median");
            AddInfoTap(volumeMedian, VolumeInfo);

            AddGridLabel(grid, 10, 2).Text = AppResources.AnalyseResult_UI_Stats_Volume_High95;
            var volumeHigh = AddGridLabel(grid, 10, 3);
            volumeHigh.SetBinding(Label.TextProperty, "Volume_High95");
            AddInfoTap(volumeHigh, VolumeInfo);

            AddGridLabel(grid, 11, 2).Text = AppResources.AnalyseResult_UI_Stats_Volume_Low95;
            var volumeLow = AddGridLabel(grid, 11, 3);
            volumeLow.SetBinding(Label.TextProperty, "Volume_Low95");
            AddInfoTap(volumeLow, VolumeInfo);

            AddGridLabel(grid, 12, 2).Text = AppResources.AnalyseResult_UI_Stats_Volume_Environment;
            AddGridLabel(grid, 12, 3).SetBinding(Label.TextProperty, "Volume_Environment");

            var emailButton = new Button
            {
                Padding = new Thickness(16),
                Margin = new Thickness(16),
                CornerRadius = 0,
                BackgroundColor = ResourceColor("primary"),
                TextColor = ResourceColor("icons")
            };
            Grid.SetRow(emailButton, 13);
            Grid.SetColumnSpan(emailButton, 4);
            emailButton.SetBinding(Button.TextProperty, "EmailResultsText");
            emailButton.SetBinding(Button.CommandProperty, "EmailResultsCommand");
            grid.Children.Add(emailButton);

            Content = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Always,
                Content = grid
            };
        }

        /// <summary>
        /// Returns the bubble with its caption under it; height and width bind to the same path, so
        /// the bubble stays square as the bound size changes.
        /// </summary>
        private static StackLayout CreateGenderBubble(string sizePath, string colorKey, string textPath, string info, string caption)
        {
            var holder = new StackLayout { VerticalOptions = LayoutOptions.EndAndExpand };

            var bubble = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(4),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                BackgroundColor = ResourceColor(colorKey)
            };
            bubble.SetBinding(VisualElement.HeightRequestProperty, sizePath);
            bubble.SetBinding(VisualElement.WidthRequestProperty, sizePath);
            bubble.SetBinding(Label.TextProperty, textPath);
            bubble.Effects.Add(new RoundEffect());
            AddInfoTap(bubble, info);
            holder.Children.Add(bubble);

            holder.Children.Add(new Label
            {
                TextColor = ResourceColor("primary_light"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = caption
            });

            return holder;
        }

        private static Label AddGridLabel(Grid grid, int row, int column)
        {
            var label = new Label();
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            grid.Children.Add(label);
            return label;
        }

        private static void AddInfoTap(View view, string info)
        {
            var tap = new TapGestureRecognizer { CommandParameter = info };
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowInfoCommand");
            view.GestureRecognizers.Add(tap);
        }

        /// <summary>
        /// The app resource is cast directly, so a missing key or a non-colour entry throws while
        /// the page is being built.
        /// </summary>
        private static Color ResourceColor(string key)
        {
            return (Color)Application.Current.Resources[key];
        }
    }
}
