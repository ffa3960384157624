/*
 * Builds the settings table view, binding cells to context properties.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace VoiceTools.Core.Views
{
    public partial class SettingsPage : ContentPage
    {
        void InitializeComponent()
        {
            TopSection = new Xamarin.Forms.TableSection();
            RemoveAdverts_Button = new Xamarin.Forms.ViewCell();
            if (RemoveAdverts_Button.StyleId == null)
            {
                RemoveAdverts_Button.StyleId = "RemoveAdverts_Button";
            }
            Restore_Button = new Xamarin.Forms.ViewCell();
            if (Restore_Button.StyleId == null)
            {
                Restore_Button.StyleId = "Restore_Button";
            }
            AdvertChoices_Button = new Xamarin.Forms.ViewCell();
            if (AdvertChoices_Button.StyleId == null)
            {
                AdvertChoices_Button.StyleId = "AdvertChoices_Button";
            }
            SetValue( Page.TitleProperty, "Settings" );
            SetValue( Page.IconProperty, new Xamarin.Forms.FileImageSourceConverter().ConvertFromInvariantString("ic_settings_black_36") );
            SetValue( Xamarin.Forms.VisualElement.BackgroundColorProperty, Color.White );
            SetValue( Shell.NavBarIsVisibleProperty, false );
            SetValue( NavigationPage.HasNavigationBarProperty, false );
            SetValue( NavigationPage.IconColorProperty, Color.White );
            var 
                TableView = new Xamarin.Forms.TableView();
            TableView.Intent = TableIntent.Settings;
            TableView.SetValue( Xamarin.Forms.TableView.HasUnevenRowsProperty, true );
            TopSection.SetValue( TableSectionBase.TitleProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Actions );
            var 
                TopSectionViewCell_RemoveAdverts = RemoveAdverts_Button;
            var 
                TopSectionViewCell_RemoveAdverts_Button = new Xamarin.Forms.Button();
            TopSectionViewCell_RemoveAdverts_Button.SetValue( Xamarin.Forms.Button.PaddingProperty, new Thickness(0, 0, 0, 0) );
            TopSectionViewCell_RemoveAdverts_Button.SetValue( View.MarginProperty, new Thickness(0, 0, 0, 0) );
            var 
                TopSectionViewCell_RemoveAdverts_Button_Text = new BindingExtension();
            TopSectionViewCell_RemoveAdverts_Button_Text.Path = "Purchase_RemoveAdverts_Text";
            var 
                TopSectionViewCell_RemoveAdverts_Button_TextBindingBase = ((IMarkupExtension<BindingBase>)TopSectionViewCell_RemoveAdverts_Button_Text).ProvideValue( null );
            TopSectionViewCell_RemoveAdverts_Button.SetBinding( Xamarin.Forms.Button.TextProperty, TopSectionViewCell_RemoveAdverts_Button_TextBindingBase );
            var 
                TopSectionViewCell_RemoveAdverts_Button_Command = new BindingExtension();
            TopSectionViewCell_RemoveAdverts_Button_Command.Path = "Purchase_RemoveAdverts_Command";
            var 
                TopSectionViewCell_RemoveAdverts_Button_CommandBindingBase = ((IMarkupExtension<BindingBase>)TopSectionViewCell_RemoveAdverts_Button_Command).ProvideValue( null );
            TopSectionViewCell_RemoveAdverts_Button.SetBinding( Xamarin.Forms.Button.CommandProperty, TopSectionViewCell_RemoveAdverts_Button_CommandBindingBase );
            TopSectionViewCell_RemoveAdverts.View = TopSectionViewCell_RemoveAdverts_Button;
            TopSection.Add( TopSectionViewCell_RemoveAdverts );
            var 
                TopSectionViewCell_Restore = Restore_Button;
            var 
                TopSectionViewCell_Restore_Button = new Xamarin.Forms.Button();
            TopSectionViewCell_Restore_Button.SetValue( Xamarin.Forms.Button.PaddingProperty, new Thickness(0, 0, 0, 0) );
            TopSectionViewCell_Restore_Button.SetValue( View.MarginProperty, new Thickness(0, 0, 0, 0) );
            TopSectionViewCell_Restore_Button.SetValue( Xamarin.Forms.Button.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Actions_RestorePurchases );
            var 
                TopSectionViewCell_Restore_Button_Command = new BindingExtension();
            TopSectionViewCell_Restore_Button_Command.Path = "Purchase_Restore_Command";
            var 
                TopSectionViewCell_Restore_Button_CommandBindingBase = ((IMarkupExtension<BindingBase>)TopSectionViewCell_Restore_Button_Command).ProvideValue( null );
            TopSectionViewCell_Restore_Button.SetBinding( Xamarin.Forms.Button.CommandProperty, TopSectionViewCell_Restore_Button_CommandBindingBase );
            TopSectionViewCell_Restore.View = TopSectionViewCell_Restore_Button;
            TopSection.Add( TopSectionViewCell_Restore );
            var 
                TopSectionViewCell_AdvertChoices = AdvertChoices_Button;
            var 
                TopSectionViewCell_AdvertChoices_Button = new Xamarin.Forms.Button();
            TopSectionViewCell_AdvertChoices_Button.SetValue( Xamarin.Forms.Button.PaddingProperty, new Thickness(0, 0, 0, 0) );
            TopSectionViewCell_AdvertChoices_Button.SetValue( View.MarginProperty, new Thickness(0, 0, 0, 0) );
            TopSectionViewCell_AdvertChoices_Button.SetValue( Xamarin.Forms.Button.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Actions_AdvertChoices );
            var 
                TopSectionViewCell_AdvertChoices_Button_Command = new BindingExtension();
            TopSectionViewCell_AdvertChoices_Button_Command.Path = "AdvertChoices_Command";
            var 
                TopSectionViewCell_AdvertChoices_Button_CommandBindingBase = ((IMarkupExtension<BindingBase>)TopSectionViewCell_AdvertChoices_Button_Command).ProvideValue( null );
            TopSectionViewCell_AdvertChoices_Button.SetBinding( Xamarin.Forms.Button.CommandProperty, TopSectionViewCell_AdvertChoices_Button_CommandBindingBase );
            TopSectionViewCell_AdvertChoices.View = TopSectionViewCell_AdvertChoices_Button;
            TopSection.Add( TopSectionViewCell_AdvertChoices );
            var 
                TopSectionViewCell_RateApp = new Xamarin.Forms.ViewCell();
            var 
                TopSectionViewCell_RateApp_Button = new Xamarin.Forms.Button();
            TopSectionViewCell_RateApp_Button.SetValue( Xamarin.Forms.Button.PaddingProperty, new Thickness(0, 0, 0, 0) );
            TopSectionViewCell_RateApp_Button.SetValue( View.MarginProperty, new Thickness(0, 0, 0, 0) );
            TopSectionViewCell_RateApp_Button.SetValue( Xamarin.Forms.Button.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Actions_RateApp );
            var 
                TopSectionViewCell_RateApp_Button_Command = new BindingExtension();
            TopSectionViewCell_RateApp_Button_Command.Path = "RateApp_Command";
            var 
                TopSectionViewCell_RateApp_Button_CommandBindingBase = ((IMarkupExtension<BindingBase>)TopSectionViewCell_RateApp_Button_Command).ProvideValue( null );
            TopSectionViewCell_RateApp_Button.SetBinding( Xamarin.Forms.Button.CommandProperty, TopSectionViewCell_RateApp_Button_CommandBindingBase );
            TopSectionViewCell_RateApp.View = TopSectionViewCell_RateApp_Button;
            TopSection.Add( TopSectionViewCell_RateApp );
            var 
                TopSectionViewCell_EmailUs = new Xamarin.Forms.ViewCell();
            var 
                TopSectionViewCell_EmailUs_Button = new Xamarin.Forms.Button();
            TopSectionViewCell_EmailUs_Button.SetValue( Xamarin.Forms.Button.PaddingProperty, new Thickness(0, 0, 0, 0) );
            TopSectionViewCell_EmailUs_Button.SetValue( View.MarginProperty, new Thickness(0, 0, 0, 0) );
            TopSectionViewCell_EmailUs_Button.SetValue( Xamarin.Forms.Button.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Actions_EmailUS );
            var 
                TopSectionViewCell_EmailUs_Button_Command = new BindingExtension();
            TopSectionViewCell_EmailUs_Button_Command.Path = "EmailUs_Command";
            var 
                TopSectionViewCell_EmailUs_Button_CommandBindingBase = ((IMarkupExtension<BindingBase>)TopSectionViewCell_EmailUs_Button_Command).ProvideValue( null );
            TopSectionViewCell_EmailUs_Button.SetBinding( Xamarin.Forms.Button.CommandProperty, TopSectionViewCell_EmailUs_Button_CommandBindingBase );
            TopSectionViewCell_EmailUs.View = TopSectionViewCell_EmailUs_Button;
            TopSection.Add( TopSectionViewCell_EmailUs );
            TableView.Root.Add( TopSection );
            var 
                AudioSection = new Xamarin.Forms.TableSection();
            AudioSection.SetValue( TableSectionBase.TitleProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Audio );
            var 
                AudioSection_RecordTime = new Xamarin.Forms.EntryCell();
            AudioSection_RecordTime.SetValue( EntryCell.LabelProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Audio_RecordTime );
            var 
                AudioSection_RecordTime_Text = new BindingExtension();
            AudioSection_RecordTime_Text.Path = "Audio_RecordTimeInSeconds";
            var 
                AudioSection_RecordTime_TextBindingBase = ((IMarkupExtension<BindingBase>)AudioSection_RecordTime_Text).ProvideValue( null );
            AudioSection_RecordTime.SetBinding( EntryCell.TextProperty, AudioSection_RecordTime_TextBindingBase );
            AudioSection_RecordTime.SetValue( EntryCell.KeyboardProperty, new Xamarin.Forms.KeyboardTypeConverter().ConvertFromInvariantString("Numeric") );
            AudioSection.Add( AudioSection_RecordTime );
            var 
                AudioSection_HighQuality = new Xamarin.Forms.SwitchCell();
            AudioSection_HighQuality.SetValue( Xamarin.Forms.SwitchCell.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Audio_HighQuality );
            var 
                AudioSection_HighQuality_On = new BindingExtension();
            AudioSection_HighQuality_On.Path = "Audio_HighSampleRate";
            var 
                AudioSection_HighQuality_OnBindingBase = ((IMarkupExtension<BindingBase>)AudioSection_HighQuality_On).ProvideValue( null );
            AudioSection_HighQuality.SetBinding( Xamarin.Forms.SwitchCell.OnProperty, AudioSection_HighQuality_OnBindingBase );
            AudioSection.Add( AudioSection_HighQuality );
            var 
                AudioSection_Bluetooth = new Xamarin.Forms.SwitchCell();
            AudioSection_Bluetooth.SetValue( Xamarin.Forms.SwitchCell.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Audio_Bluetooth );
            var 
                AudioSection_Bluetooth_On = new BindingExtension();
            AudioSection_Bluetooth_On.Path = "Audio_UseBluetooth";
            var 
                AudioSection_Bluetooth_OnBindingBase = ((IMarkupExtension<BindingBase>)AudioSection_Bluetooth_On).ProvideValue( null );
            AudioSection_Bluetooth.SetBinding( Xamarin.Forms.SwitchCell.OnProperty, AudioSection_Bluetooth_OnBindingBase );
            AudioSection.Add( AudioSection_Bluetooth );
            var 
                AudioSection_NoiseCancelling = new Xamarin.Forms.SwitchCell();
            AudioSection_NoiseCancelling.SetValue( Xamarin.Forms.SwitchCell.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Audio_NoiseCancelling );
            AudioSection_NoiseCancelling.SetBinding( Xamarin.Forms.SwitchCell.OnProperty, "Audio_NoiseCancelation" );
            AudioSection.Add( AudioSection_NoiseCancelling );
            TableView.Root.Add( AudioSection );
            var 
                PhrasesSection = new Xamarin.Forms.TableSection();
            PhrasesSection.SetValue( TableSectionBase.TitleProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Phrases );
            var 
                PhrasesSection_RemindEveryX = new Xamarin.Forms.EntryCell();
            PhrasesSection_RemindEveryX.SetValue( EntryCell.LabelProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Phrases_Remind );
            var 
                PhrasesSection_RemindEveryX_Text = new BindingExtension();
            PhrasesSection_RemindEveryX_Text.Path = "Phrases_RemindEveryX";
            var 
                PhrasesSection_RemindEveryX_TextBindingBase = ((IMarkupExtension<BindingBase>)PhrasesSection_RemindEveryX_Text).ProvideValue( null );
            PhrasesSection_RemindEveryX.SetBinding( EntryCell.TextProperty, PhrasesSection_RemindEveryX_TextBindingBase );
            PhrasesSection_RemindEveryX.SetValue( EntryCell.KeyboardProperty, new Xamarin.Forms.KeyboardTypeConverter().ConvertFromInvariantString("Numeric") );
            PhrasesSection.Add( PhrasesSection_RemindEveryX );
            var 
                PhrasesSection_RemindWater = new Xamarin.Forms.SwitchCell();
            PhrasesSection_RemindWater.SetValue( Xamarin.Forms.SwitchCell.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Phrases_RemindWater );
            var 
                PhrasesSection_RemindWater_On = new BindingExtension();
            PhrasesSection_RemindWater_On.Path = "Phrases_RemindWater";
            var 
                PhrasesSection_RemindWater_OnBindingBase = ((IMarkupExtension<BindingBase>)PhrasesSection_RemindWater_On).ProvideValue( null );
            PhrasesSection_RemindWater.SetBinding( Xamarin.Forms.SwitchCell.OnProperty, PhrasesSection_RemindWater_OnBindingBase );
            PhrasesSection.Add( PhrasesSection_RemindWater );
            var 
                PhrasesSection_RemindBreathe = new Xamarin.Forms.SwitchCell();
            PhrasesSection_RemindBreathe.SetValue( Xamarin.Forms.SwitchCell.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Phrases_RemindBreath );
            var 
                PhrasesSection_RemindBreathe_On = new BindingExtension();
            PhrasesSection_RemindBreathe_On.Path = "Phrases_RemindBreath";
            var 
                PhrasesSection_RemindBreathe_OnBindingBase = ((IMarkupExtension<BindingBase>)PhrasesSection_RemindBreathe_On).ProvideValue( null );
            PhrasesSection_RemindBreathe.SetBinding( Xamarin.Forms.SwitchCell.OnProperty, PhrasesSection_RemindBreathe_OnBindingBase );
            PhrasesSection.Add( PhrasesSection_RemindBreathe );
            var 
                PhrasesSection_UseBasicPhrases = new Xamarin.Forms.SwitchCell();
            PhrasesSection_UseBasicPhrases.SetValue( Xamarin.Forms.SwitchCell.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Phrases_UseBasicPhrases );
            var 
                PhrasesSection_UseBasicPhrases_On = new BindingExtension();
            PhrasesSection_UseBasicPhrases_On.Path = "Phrases_UseBasicPhrases";
            var 
                PhrasesSection_UseBasicPhrases_OnBindingBase = ((IMarkupExtension<BindingBase>)PhrasesSection_UseBasicPhrases_On).ProvideValue( null );
            PhrasesSection_UseBasicPhrases.SetBinding( Xamarin.Forms.SwitchCell.OnProperty, PhrasesSection_UseBasicPhrases_OnBindingBase );
            PhrasesSection.Add( PhrasesSection_UseBasicPhrases );
            var 
                PhrasesSection_UseAdvancedPhrases = new Xamarin.Forms.SwitchCell();
            PhrasesSection_UseAdvancedPhrases.SetValue( Xamarin.Forms.SwitchCell.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Phrases_UseAdvancedPhrases );
            var 
                PhrasesSection_UseAdvancedPhrases_On = new BindingExtension();
            PhrasesSection_UseAdvancedPhrases_On.Path = "Phrases_UseAdvancedPhrases";
            var 
                PhrasesSection_UseAdvancedPhrases_OnBindingBase = ((IMarkupExtension<BindingBase>)PhrasesSection_UseAdvancedPhrases_On).ProvideValue( null );
            PhrasesSection_UseAdvancedPhrases.SetBinding( Xamarin.Forms.SwitchCell.OnProperty, PhrasesSection_UseAdvancedPhrases_OnBindingBase );
            PhrasesSection.Add( PhrasesSection_UseAdvancedPhrases );
            var 
                PhrasesSection_UseHarvardPhrases = new Xamarin.Forms.SwitchCell();
            PhrasesSection_UseHarvardPhrases.SetValue( Xamarin.Forms.SwitchCell.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Phrases_UseHarvardPhrases );
            var 
                PhrasesSection_UseHarvardPhrases_On = new BindingExtension();
            PhrasesSection_UseHarvardPhrases_On.Path = "Phrases_UseHarvardPhrases";
            var 
                PhrasesSection_UseHarvardPhrases_OnBindingBase = ((IMarkupExtension<BindingBase>)PhrasesSection_UseHarvardPhrases_On).ProvideValue( null );
            PhrasesSection_UseHarvardPhrases.SetBinding( Xamarin.Forms.SwitchCell.OnProperty, PhrasesSection_UseHarvardPhrases_OnBindingBase );
            PhrasesSection.Add( PhrasesSection_UseHarvardPhrases );
            var 
                PhrasesSection_UseCustomPhrases = new Xamarin.Forms.SwitchCell();
            PhrasesSection_UseCustomPhrases.SetValue( Xamarin.Forms.SwitchCell.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Phrases_UseCustomPhrases );
            var 
                PhrasesSection_UseCustomPhrases_On = new BindingExtension();
            PhrasesSection_UseCustomPhrases_On.Path = "Phrases_UseCustomPhrases";
            var 
                PhrasesSection_UseCustomPhrases_OnBindingBase = ((IMarkupExtension<BindingBase>)PhrasesSection_UseCustomPhrases_On).ProvideValue( null );
            PhrasesSection_UseCustomPhrases.SetBinding( Xamarin.Forms.SwitchCell.OnProperty, PhrasesSection_UseCustomPhrases_OnBindingBase );
            PhrasesSection.Add( PhrasesSection_UseCustomPhrases );
            var 
                PhrasesSection_CustomPhrases = new Xamarin.Forms.ViewCell();
            PhrasesSection_CustomPhrases.Tapped += OpenCustomPhrasesPage;
            var 
                PhrasesSection_CustomPhrases_StackLayout = new Xamarin.Forms.StackLayout();
            PhrasesSection_CustomPhrases_StackLayout.SetValue( StackLayout.OrientationProperty, StackOrientation.Horizontal );
            PhrasesSection_CustomPhrases_StackLayout.SetValue( View.MarginProperty, new Thickness(16, 5, 16, 5) );
            var 
                PhrasesSection_CustomPhrases_StackLayout_Label = new Xamarin.Forms.Label();
            PhrasesSection_CustomPhrases_StackLayout_Label.SetValue( Label.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Phrases_CustomPhrases );
            PhrasesSection_CustomPhrases_StackLayout_Label.SetValue( Label.VerticalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center") );
            PhrasesSection_CustomPhrases_StackLayout.Children.Add( PhrasesSection_CustomPhrases_StackLayout_Label );
            var 
                PhrasesSection_CustomPhrases_StackLayout_Chevron = new Xamarin.Forms.Image();
            PhrasesSection_CustomPhrases_StackLayout_Chevron.SetValue( Image.SourceProperty, new Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString("ic_chevron_right_black_24") );
            PhrasesSection_CustomPhrases_StackLayout_Chevron.SetValue( View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand );
            PhrasesSection_CustomPhrases_StackLayout.Children.Add( PhrasesSection_CustomPhrases_StackLayout_Chevron );
            PhrasesSection_CustomPhrases.View = PhrasesSection_CustomPhrases_StackLayout;
            PhrasesSection.Add( PhrasesSection_CustomPhrases );
            TableView.Root.Add( PhrasesSection );
            var 
                AnalyseSection = new Xamarin.Forms.TableSection();
            AnalyseSection.SetValue( TableSectionBase.TitleProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Analyse );
            var 
                AnalyseSection_CustomAnalyseText = new Xamarin.Forms.ViewCell();
            AnalyseSection_CustomAnalyseText.Tapped += OpenCustomAnalyseTextPage;
            var 
                AnalyseSection_CustomAnalyseText_StackLayout = new Xamarin.Forms.StackLayout();
            AnalyseSection_CustomAnalyseText_StackLayout.SetValue( StackLayout.OrientationProperty, StackOrientation.Horizontal );
            AnalyseSection_CustomAnalyseText_StackLayout.SetValue( View.MarginProperty, new Thickness(16, 5, 16, 5) );
            var 
                AnalyseSection_CustomAnalyseText_StackLayout_Label = new Xamarin.Forms.Label();
            AnalyseSection_CustomAnalyseText_StackLayout_Label.SetValue( Label.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Analyse_CustomAnalyseText );
            AnalyseSection_CustomAnalyseText_StackLayout_Label.SetValue( Label.VerticalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center") );
            AnalyseSection_CustomAnalyseText_StackLayout.Children.Add( AnalyseSection_CustomAnalyseText_StackLayout_Label );
            var 
                AnalyseSection_CustomAnalyseText_StackLayout_Chevron = new Xamarin.Forms.Image();
            AnalyseSection_CustomAnalyseText_StackLayout_Chevron.SetValue( Image.SourceProperty, new Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString("ic_chevron_right_black_24") );
            AnalyseSection_CustomAnalyseText_StackLayout_Chevron.SetValue( View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand );
            AnalyseSection_CustomAnalyseText_StackLayout.Children.Add( AnalyseSection_CustomAnalyseText_StackLayout_Chevron );
            AnalyseSection_CustomAnalyseText.View = AnalyseSection_CustomAnalyseText_StackLayout;
            AnalyseSection.Add( AnalyseSection_CustomAnalyseText );
            TableView.Root.Add( AnalyseSection );
            var 
                PitchSection = new Xamarin.Forms.TableSection();
            PitchSection.SetValue( TableSectionBase.TitleProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Pitch );
            var 
                PitchSection_RangeLow = new Xamarin.Forms.EntryCell();
            PitchSection_RangeLow.SetValue( EntryCell.LabelProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Pitch_RangeLow );
            var 
                PitchSection_RangeLow_Value = new BindingExtension();
            PitchSection_RangeLow_Value.Path = "Pitch_RangeLow";
            var 
                PitchSection_RangeLow_ValueBindingBase = ((IMarkupExtension<BindingBase>)PitchSection_RangeLow_Value).ProvideValue( null );
            PitchSection_RangeLow.SetBinding( EntryCell.TextProperty, PitchSection_RangeLow_ValueBindingBase );
            PitchSection_RangeLow.SetValue( EntryCell.KeyboardProperty, new Xamarin.Forms.KeyboardTypeConverter().ConvertFromInvariantString("Numeric") );
            PitchSection.Add( PitchSection_RangeLow );
            var 
                PitchSection_RangeHigh = new Xamarin.Forms.EntryCell();
            PitchSection_RangeHigh.SetValue( EntryCell.LabelProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Pitch_RangeHigh );
            var 
                PitchSection_RangeHigh_Value = new BindingExtension();
            PitchSection_RangeHigh_Value.Path = "Pitch_RangeHigh";
            var 
                PitchSection_RangeHigh_ValueBindingBase = ((IMarkupExtension<BindingBase>)PitchSection_RangeHigh_Value).ProvideValue( null );
            PitchSection_RangeHigh.SetBinding( EntryCell.TextProperty, PitchSection_RangeHigh_ValueBindingBase );
            PitchSection_RangeHigh.SetValue( EntryCell.KeyboardProperty, new Xamarin.Forms.KeyboardTypeConverter().ConvertFromInvariantString("Numeric") );
            PitchSection.Add( PitchSection_RangeHigh );
            var 
                PitchSection_ShowGender = new Xamarin.Forms.SwitchCell();
            PitchSection_ShowGender.SetValue( Xamarin.Forms.SwitchCell.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Pitch_ShowGender );
            var 
                PitchSection_ShowGender_Value = new BindingExtension();
            PitchSection_ShowGender_Value.Path = "Pitch_ShowGenderRange";
            var 
                PitchSection_ShowGender_ValueBindingBase = ((IMarkupExtension<BindingBase>)PitchSection_ShowGender_Value).ProvideValue( null );
            PitchSection_ShowGender.SetBinding( Xamarin.Forms.SwitchCell.OnProperty, PitchSection_ShowGender_ValueBindingBase );
            PitchSection.Add( PitchSection_ShowGender );
            var 
                PitchSection_ShowTarget = new Xamarin.Forms.SwitchCell();
            PitchSection_ShowTarget.SetValue( Xamarin.Forms.SwitchCell.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Pitch_ShowTarget );
            var 
                PitchSection_ShowTarget_Value = new BindingExtension();
            PitchSection_ShowTarget_Value.Path = "Pitch_ShowTarget";
            var 
                PitchSection_ShowTarget_ValueBindingBase = ((IMarkupExtension<BindingBase>)PitchSection_ShowTarget_Value).ProvideValue( null );
            PitchSection_ShowTarget.SetBinding( Xamarin.Forms.SwitchCell.OnProperty, PitchSection_ShowTarget_ValueBindingBase );
            PitchSection.Add( PitchSection_ShowTarget );
            var 
                PitchSection_TargetLow = new Xamarin.Forms.EntryCell();
            PitchSection_TargetLow.SetValue( EntryCell.LabelProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Pitch_TargetLow );
            var 
                PitchSection_TargetLow_Value = new BindingExtension();
            PitchSection_TargetLow_Value.Path = "Pitch_TargetLow";
            var 
                PitchSection_TargetLow_ValueBindingBase = ((IMarkupExtension<BindingBase>)PitchSection_TargetLow_Value).ProvideValue( null );
            PitchSection_TargetLow.SetBinding( EntryCell.TextProperty, PitchSection_TargetLow_ValueBindingBase );
            PitchSection_TargetLow.SetValue( EntryCell.KeyboardProperty, new Xamarin.Forms.KeyboardTypeConverter().ConvertFromInvariantString("Numeric") );
            PitchSection.Add( PitchSection_TargetLow );
            var 
                PitchSection_TargetHigh = new Xamarin.Forms.EntryCell();
            PitchSection_TargetHigh.SetValue( EntryCell.LabelProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Pitch_TargetHigh );
            var 
                PitchSection_TargetHigh_Value = new BindingExtension();
            PitchSection_TargetHigh_Value.Path = "Pitch_TargetHigh";
            var 
                PitchSection_TargetHigh_ValueBindingBase = ((IMarkupExtension<BindingBase>)PitchSection_TargetHigh_Value).ProvideValue( null );
            PitchSection_TargetHigh.SetBinding( EntryCell.TextProperty, PitchSection_TargetHigh_ValueBindingBase );
            PitchSection_TargetHigh.SetValue( EntryCell.KeyboardProperty, new Xamarin.Forms.KeyboardTypeConverter().ConvertFromInvariantString("Numeric") );
            PitchSection.Add( PitchSection_TargetHigh );
            TableView.Root.Add( PitchSection );
            var 
                VolumeSection = new Xamarin.Forms.TableSection();
            VolumeSection.SetValue( TableSectionBase.TitleProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Volume );
            var 
                VolumeSection_ShowTarget = new Xamarin.Forms.SwitchCell();
            VolumeSection_ShowTarget.SetValue( Xamarin.Forms.SwitchCell.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Volume_ShowTarget );
            var 
                VolumeSection_ShowTarget_Value = new BindingExtension();
            VolumeSection_ShowTarget_Value.Path = "Volume_ShowTarget";
            var 
                VolumeSection_ShowTarget_ValueBindingBase = ((IMarkupExtension<BindingBase>)VolumeSection_ShowTarget_Value).ProvideValue( null );
            VolumeSection_ShowTarget.SetBinding( Xamarin.Forms.SwitchCell.OnProperty, VolumeSection_ShowTarget_ValueBindingBase );
            VolumeSection.Add( VolumeSection_ShowTarget );
            var 
                VolumeSection_TargetLow = new Xamarin.Forms.EntryCell();
            VolumeSection_TargetLow.SetValue( EntryCell.LabelProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Volume_TargetLow );
            var 
                VolumeSection_TargetLow_Value = new BindingExtension();
            VolumeSection_TargetLow_Value.Path = "Volume_TargetLow";
            var 
                VolumeSection_TargetLow_ValueBindingBase = ((IMarkupExtension<BindingBase>)VolumeSection_TargetLow_Value).ProvideValue( null );
            VolumeSection_TargetLow.SetBinding( EntryCell.TextProperty, VolumeSection_TargetLow_ValueBindingBase );
            VolumeSection_TargetLow.SetValue( EntryCell.KeyboardProperty, new Xamarin.Forms.KeyboardTypeConverter().ConvertFromInvariantString("Numeric") );
            VolumeSection.Add( VolumeSection_TargetLow );
            var 
                VolumeSection_TargetHigh = new Xamarin.Forms.EntryCell();
            VolumeSection_TargetHigh.SetValue( EntryCell.LabelProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Volume_TargetHigh );
            var 
                VolumeSection_TargetHigh_Value = new BindingExtension();
            VolumeSection_TargetHigh_Value.Path = "Volume_TargetHigh";
            var 
                VolumeSection_TargetHigh_ValueBindingBase = ((IMarkupExtension<BindingBase>)VolumeSection_TargetHigh_Value).ProvideValue( null );
            VolumeSection_TargetHigh.SetBinding( EntryCell.TextProperty, VolumeSection_TargetHigh_ValueBindingBase );
            VolumeSection_TargetHigh.SetValue( EntryCell.KeyboardProperty, new Xamarin.Forms.KeyboardTypeConverter().ConvertFromInvariantString("Numeric") );
            VolumeSection.Add( VolumeSection_TargetHigh );
            TableView.Root.Add( VolumeSection );
            var 
                SpectrogramSection = new Xamarin.Forms.TableSection();
            SpectrogramSection.SetValue( TableSectionBase.TitleProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Spectrogram );
            var 
                SpectrogramSectionColorScheme = new Xamarin.Forms.ViewCell();
            var 
                SpectrogramSectionColorScheme_Grid = new Xamarin.Forms.Grid();
            SpectrogramSectionColorScheme_Grid.SetValue( RadioButtonGroup.GroupNameProperty, "Spectrogram_ColorScheme" );
            var 
                SpectrogramSectionColorScheme_Grid_Binding = new BindingExtension();
            SpectrogramSectionColorScheme_Grid_Binding.Path = "Spectrogram_ColorScheme";
            var 
                SpectrogramSectionColorScheme_Grid_BindingBindingBase = ((IMarkupExtension<BindingBase>)SpectrogramSectionColorScheme_Grid_Binding).ProvideValue( null );
            SpectrogramSectionColorScheme_Grid.SetBinding( RadioButtonGroup.SelectedValueProperty, SpectrogramSectionColorScheme_Grid_BindingBindingBase );
            SpectrogramSectionColorScheme_Grid.SetValue( View.MarginProperty, new Thickness(16, 5, 16, 5) );
            var 
                SpectrogramSectionColorScheme_Grid_ColumnDefinition1 = new Xamarin.Forms.ColumnDefinition();
            SpectrogramSectionColorScheme_Grid_ColumnDefinition1.SetValue( ColumnDefinition.WidthProperty, new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("auto") );
            SpectrogramSectionColorScheme_Grid.ColumnDefinitions.Add( SpectrogramSectionColorScheme_Grid_ColumnDefinition1 );
            var 
                SpectrogramSectionColorScheme_Grid_ColumnDefinition2 = new Xamarin.Forms.ColumnDefinition();
            SpectrogramSectionColorScheme_Grid_ColumnDefinition2.SetValue( ColumnDefinition.WidthProperty, new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*") );
            SpectrogramSectionColorScheme_Grid.ColumnDefinitions.Add( SpectrogramSectionColorScheme_Grid_ColumnDefinition2 );
            var 
                SpectrogramSectionColorScheme_Grid_ColumnDefinition3 = new Xamarin.Forms.ColumnDefinition();
            SpectrogramSectionColorScheme_Grid_ColumnDefinition3.SetValue( ColumnDefinition.WidthProperty, new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("auto") );
            SpectrogramSectionColorScheme_Grid.ColumnDefinitions.Add( SpectrogramSectionColorScheme_Grid_ColumnDefinition3 );
            var 
                Spectrogram_ColorScheme_Label = new Xamarin.Forms.Label();
            Spectrogram_ColorScheme_Label.SetValue( Xamarin.Forms.Grid.RowProperty, 0 );
            Spectrogram_ColorScheme_Label.SetValue( Xamarin.Forms.Grid.ColumnProperty, 0 );
            Spectrogram_ColorScheme_Label.SetValue( Xamarin.Forms.Grid.ColumnSpanProperty, 3 );
            Spectrogram_ColorScheme_Label.SetValue( Label.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Spectrogram_ColorScheme );
            Spectrogram_ColorScheme_Label.SetValue( Label.VerticalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center") );
            SpectrogramSectionColorScheme_Grid.Children.Add( Spectrogram_ColorScheme_Label );
            var 
                Spectrogram_ColorScheme_Plasma_Label = new Xamarin.Forms.Label();
            Spectrogram_ColorScheme_Plasma_Label.SetValue( Xamarin.Forms.Grid.RowProperty, 1 );
            Spectrogram_ColorScheme_Plasma_Label.SetValue( Xamarin.Forms.Grid.ColumnProperty, 0 );
            Spectrogram_ColorScheme_Plasma_Label.SetValue( View.MarginProperty, new Thickness(16, 0, 16, 0) );
            Spectrogram_ColorScheme_Plasma_Label.SetValue( Label.VerticalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center") );
            Spectrogram_ColorScheme_Plasma_Label.SetValue( Label.TextProperty, "Plasma" );
            SpectrogramSectionColorScheme_Grid.Children.Add( Spectrogram_ColorScheme_Plasma_Label );
            var 
                Spectrogram_ColorScheme_Plasma = new VoiceTools.Core.Controls.SpectrogramColorSchemeView();
            Spectrogram_ColorScheme_Plasma.SetValue( Xamarin.Forms.Grid.RowProperty, 1 );
            Spectrogram_ColorScheme_Plasma.SetValue( Xamarin.Forms.Grid.ColumnProperty, 1 );
            Spectrogram_ColorScheme_Plasma.SetValue( VisualElement.HeightRequestProperty, 16d );
            Spectrogram_ColorScheme_Plasma.SetValue( View.VerticalOptionsProperty, LayoutOptions.Center );
            Spectrogram_ColorScheme_Plasma.SetValue( VoiceTools.Core.Controls.SpectrogramColorSchemeView.ColorSchemeProperty, VoiceTools.Core.Controls.SpectrogramView.SpectrogramColorSchemeEnum.Plasma );
            SpectrogramSectionColorScheme_Grid.Children.Add( Spectrogram_ColorScheme_Plasma );
            var 
                Spectrogram_ColorScheme_IsChecked_Plasma = new Xamarin.Forms.RadioButton();
            Spectrogram_ColorScheme_IsChecked_Plasma.SetValue( Xamarin.Forms.Grid.RowProperty, 1 );
            Spectrogram_ColorScheme_IsChecked_Plasma.SetValue( Xamarin.Forms.Grid.ColumnProperty, 2 );
            Spectrogram_ColorScheme_IsChecked_Plasma.SetValue( RadioButton.ContentProperty, "" );
            Spectrogram_ColorScheme_IsChecked_Plasma.SetValue( RadioButton.ValueProperty, "Plasma" );
            var 
                Spectrogram_ColorScheme_IsChecked_Plasma_Binding = new BindingExtension();
            Spectrogram_ColorScheme_IsChecked_Plasma_Binding.Path = "Spectrogram_ColorScheme_IsChecked_Plasma";
            var 
                Spectrogram_ColorScheme_IsChecked_Plasma_BindingBindingBase = ((IMarkupExtension<BindingBase>)Spectrogram_ColorScheme_IsChecked_Plasma_Binding).ProvideValue( null );
            Spectrogram_ColorScheme_IsChecked_Plasma.SetBinding( RadioButton.IsCheckedProperty, Spectrogram_ColorScheme_IsChecked_Plasma_BindingBindingBase );
            Spectrogram_ColorScheme_IsChecked_Plasma.SetValue( VisualElement.BackgroundColorProperty, Color.Transparent );
            SpectrogramSectionColorScheme_Grid.Children.Add( Spectrogram_ColorScheme_IsChecked_Plasma );
            var 
                Spectrogram_ColorScheme_Viridis_Label = new Xamarin.Forms.Label();
            Spectrogram_ColorScheme_Viridis_Label.SetValue( Xamarin.Forms.Grid.RowProperty, 2 );
            Spectrogram_ColorScheme_Viridis_Label.SetValue( Xamarin.Forms.Grid.ColumnProperty, 0 );
            Spectrogram_ColorScheme_Viridis_Label.SetValue( View.MarginProperty, new Thickness(16, 0, 16, 0) );
            Spectrogram_ColorScheme_Viridis_Label.SetValue( Label.VerticalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center") );
            Spectrogram_ColorScheme_Viridis_Label.SetValue( Label.TextProperty, "Viridis" );
            SpectrogramSectionColorScheme_Grid.Children.Add( Spectrogram_ColorScheme_Viridis_Label );
            var 
                Spectrogram_ColorScheme_Viridis = new VoiceTools.Core.Controls.SpectrogramColorSchemeView();
            Spectrogram_ColorScheme_Viridis.SetValue( Xamarin.Forms.Grid.RowProperty, 2 );
            Spectrogram_ColorScheme_Viridis.SetValue( Xamarin.Forms.Grid.ColumnProperty, 1 );
            Spectrogram_ColorScheme_Viridis.SetValue( VisualElement.HeightRequestProperty, 16d );
            Spectrogram_ColorScheme_Viridis.SetValue( View.VerticalOptionsProperty, LayoutOptions.Center );
            Spectrogram_ColorScheme_Viridis.SetValue( VoiceTools.Core.Controls.SpectrogramColorSchemeView.ColorSchemeProperty, VoiceTools.Core.Controls.SpectrogramView.SpectrogramColorSchemeEnum.Viridis );
            SpectrogramSectionColorScheme_Grid.Children.Add( Spectrogram_ColorScheme_Viridis );
            var 
                Spectrogram_ColorScheme_IsChecked_Viridis = new Xamarin.Forms.RadioButton();
            Spectrogram_ColorScheme_IsChecked_Viridis.SetValue( Xamarin.Forms.Grid.RowProperty, 2 );
            Spectrogram_ColorScheme_IsChecked_Viridis.SetValue( Xamarin.Forms.Grid.ColumnProperty, 2 );
            Spectrogram_ColorScheme_IsChecked_Viridis.SetValue( RadioButton.ValueProperty, "Viridis" );
            var 
                Spectrogram_ColorScheme_IsChecked_Viridis_Binding = new BindingExtension();
            Spectrogram_ColorScheme_IsChecked_Viridis_Binding.Path = "Spectrogram_ColorScheme_IsChecked_Viridis";
            var 
                Spectrogram_ColorScheme_IsChecked_Viridis_BindingBindingBase = ((IMarkupExtension<BindingBase>)Spectrogram_ColorScheme_IsChecked_Viridis_Binding).ProvideValue( null );
            Spectrogram_ColorScheme_IsChecked_Viridis.SetBinding( RadioButton.IsCheckedProperty, Spectrogram_ColorScheme_IsChecked_Viridis_BindingBindingBase );
            Spectrogram_ColorScheme_IsChecked_Viridis.SetValue( VisualElement.BackgroundColorProperty, Color.Transparent );
            SpectrogramSectionColorScheme_Grid.Children.Add( Spectrogram_ColorScheme_IsChecked_Viridis );
            var 
                Spectrogram_ColorScheme_Turbo_Label = new Xamarin.Forms.Label();
            Spectrogram_ColorScheme_Turbo_Label.SetValue( Xamarin.Forms.Grid.RowProperty, 3 );
            Spectrogram_ColorScheme_Turbo_Label.SetValue( Xamarin.Forms.Grid.ColumnProperty, 0 );
            Spectrogram_ColorScheme_Turbo_Label.SetValue( View.MarginProperty, new Thickness(16, 0, 16, 0) );
            Spectrogram_ColorScheme_Turbo_Label.SetValue( Label.VerticalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center") );
            Spectrogram_ColorScheme_Turbo_Label.SetValue( Label.TextProperty, "Turbo" );
            SpectrogramSectionColorScheme_Grid.Children.Add( Spectrogram_ColorScheme_Turbo_Label );
            var 
                Spectrogram_ColorScheme_Turbo = new VoiceTools.Core.Controls.SpectrogramColorSchemeView();
            Spectrogram_ColorScheme_Turbo.SetValue( Xamarin.Forms.Grid.RowProperty, 3 );
            Spectrogram_ColorScheme_Turbo.SetValue( Xamarin.Forms.Grid.ColumnProperty, 1 );
            Spectrogram_ColorScheme_Turbo.SetValue( VisualElement.HeightRequestProperty, 16d );
            Spectrogram_ColorScheme_Turbo.SetValue( View.VerticalOptionsProperty, LayoutOptions.Center );
            Spectrogram_ColorScheme_Turbo.SetValue( VoiceTools.Core.Controls.SpectrogramColorSchemeView.ColorSchemeProperty, VoiceTools.Core.Controls.SpectrogramView.SpectrogramColorSchemeEnum.Turbo );
            SpectrogramSectionColorScheme_Grid.Children.Add( Spectrogram_ColorScheme_Turbo );
            var 
                Spectrogram_ColorScheme_IsChecked_Turbo = new Xamarin.Forms.RadioButton();
            Spectrogram_ColorScheme_IsChecked_Turbo.SetValue( Xamarin.Forms.Grid.RowProperty, 3 );
            Spectrogram_ColorScheme_IsChecked_Turbo.SetValue( Xamarin.Forms.Grid.ColumnProperty, 2 );
            Spectrogram_ColorScheme_IsChecked_Turbo.SetValue( RadioButton.ContentProperty, "" );
            Spectrogram_ColorScheme_IsChecked_Turbo.SetValue( RadioButton.ValueProperty, "Turbo" );
            var 
                Spectrogram_ColorScheme_IsChecked_Turbo_Binding = new BindingExtension();
            Spectrogram_ColorScheme_IsChecked_Turbo_Binding.Path = "Spectrogram_ColorScheme_IsChecked_Turbo";
            var 
                Spectrogram_ColorScheme_IsChecked_Turbo_BindingBindingBase = ((IMarkupExtension<BindingBase>)Spectrogram_ColorScheme_IsChecked_Turbo_Binding).ProvideValue( null );
            Spectrogram_ColorScheme_IsChecked_Turbo.SetBinding( RadioButton.IsCheckedProperty, Spectrogram_ColorScheme_IsChecked_Turbo_BindingBindingBase );
            Spectrogram_ColorScheme_IsChecked_Turbo.SetValue( VisualElement.BackgroundColorProperty, Color.Transparent );
            SpectrogramSectionColorScheme_Grid.Children.Add( Spectrogram_ColorScheme_IsChecked_Turbo );
            var 
                Spectrogram_ColorScheme_Magma_Label = new Xamarin.Forms.Label();
            Spectrogram_ColorScheme_Magma_Label.SetValue( Xamarin.Forms.Grid.RowProperty, 4 );
            Spectrogram_ColorScheme_Magma_Label.SetValue( Xamarin.Forms.Grid.ColumnProperty, 0 );
            Spectrogram_ColorScheme_Magma_Label.SetValue( View.MarginProperty, new Thickness(16, 0, 16, 0) );
            Spectrogram_ColorScheme_Magma_Label.SetValue( Label.VerticalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center") );
            Spectrogram_ColorScheme_Magma_Label.SetValue( Label.TextProperty, "Magma" );
            SpectrogramSectionColorScheme_Grid.Children.Add( Spectrogram_ColorScheme_Magma_Label );
            var 
                Spectrogram_ColorScheme_Magma = new VoiceTools.Core.Controls.SpectrogramColorSchemeView();
            Spectrogram_ColorScheme_Magma.SetValue( Xamarin.Forms.Grid.RowProperty, 4 );
            Spectrogram_ColorScheme_Magma.SetValue( Xamarin.Forms.Grid.ColumnProperty, 1 );
            Spectrogram_ColorScheme_Magma.SetValue( VisualElement.HeightRequestProperty, 16d );
            Spectrogram_ColorScheme_Magma.SetValue( View.VerticalOptionsProperty, LayoutOptions.Center );
            Spectrogram_ColorScheme_Magma.SetValue( VoiceTools.Core.Controls.SpectrogramColorSchemeView.ColorSchemeProperty, VoiceTools.Core.Controls.SpectrogramView.SpectrogramColorSchemeEnum.Magma );
            SpectrogramSectionColorScheme_Grid.Children.Add( Spectrogram_ColorScheme_Magma );
            var 
                Spectrogram_ColorScheme_IsChecked_Magma = new Xamarin.Forms.RadioButton();
            Spectrogram_ColorScheme_IsChecked_Magma.SetValue( Xamarin.Forms.Grid.RowProperty, 4 );
            Spectrogram_ColorScheme_IsChecked_Magma.SetValue( Xamarin.Forms.Grid.ColumnProperty, 2 );
            Spectrogram_ColorScheme_IsChecked_Magma.SetValue( RadioButton.ContentProperty, "" );
            Spectrogram_ColorScheme_IsChecked_Magma.SetValue( RadioButton.ValueProperty, "Magma" );
            var 
                Spectrogram_ColorScheme_IsChecked_Magma_Binding = new BindingExtension();
            Spectrogram_ColorScheme_IsChecked_Magma_Binding.Path = "Spectrogram_ColorScheme_IsChecked_Magma";
            var 
                Spectrogram_ColorScheme_IsChecked_Magma_BindingBindingBase = ((IMarkupExtension<BindingBase>)Spectrogram_ColorScheme_IsChecked_Magma_Binding).ProvideValue( null );
            Spectrogram_ColorScheme_IsChecked_Magma.SetBinding( RadioButton.IsCheckedProperty, Spectrogram_ColorScheme_IsChecked_Magma_BindingBindingBase );
            Spectrogram_ColorScheme_IsChecked_Magma.SetValue( VisualElement.BackgroundColorProperty, Color.Transparent );
            SpectrogramSectionColorScheme_Grid.Children.Add( Spectrogram_ColorScheme_IsChecked_Magma );
            var 
                Spectrogram_ColorScheme_Lopora_Label = new Xamarin.Forms.Label();
            Spectrogram_ColorScheme_Lopora_Label.SetValue( Xamarin.Forms.Grid.RowProperty, 5 );
            Spectrogram_ColorScheme_Lopora_Label.SetValue( Xamarin.Forms.Grid.ColumnProperty, 0 );
            Spectrogram_ColorScheme_Lopora_Label.SetValue( View.MarginProperty, new Thickness(16, 0, 16, 0) );
            Spectrogram_ColorScheme_Lopora_Label.SetValue( Label.VerticalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center") );
            Spectrogram_ColorScheme_Lopora_Label.SetValue( Label.TextProperty, "Lopora" );
            SpectrogramSectionColorScheme_Grid.Children.Add( Spectrogram_ColorScheme_Lopora_Label );
            var 
                Spectrogram_ColorScheme_Lopora = new VoiceTools.Core.Controls.SpectrogramColorSchemeView();
            Spectrogram_ColorScheme_Lopora.SetValue( Xamarin.Forms.Grid.RowProperty, 5 );
            Spectrogram_ColorScheme_Lopora.SetValue( Xamarin.Forms.Grid.ColumnProperty, 1 );
            Spectrogram_ColorScheme_Lopora.SetValue( VisualElement.HeightRequestProperty, 16d );
            Spectrogram_ColorScheme_Lopora.SetValue( View.VerticalOptionsProperty, LayoutOptions.Center );
            Spectrogram_ColorScheme_Lopora.SetValue( VoiceTools.Core.Controls.SpectrogramColorSchemeView.ColorSchemeProperty, VoiceTools.Core.Controls.SpectrogramView.SpectrogramColorSchemeEnum.Lopora );
            SpectrogramSectionColorScheme_Grid.Children.Add( Spectrogram_ColorScheme_Lopora );
            var 
                Spectrogram_ColorScheme_IsChecked_Lopora = new Xamarin.Forms.RadioButton();
            Spectrogram_ColorScheme_IsChecked_Lopora.SetValue( Xamarin.Forms.Grid.RowProperty, 5 );
            Spectrogram_ColorScheme_IsChecked_Lopora.SetValue( Xamarin.Forms.Grid.ColumnProperty, 2 );
            Spectrogram_ColorScheme_IsChecked_Lopora.SetValue( RadioButton.ContentProperty, "" );
            Spectrogram_ColorScheme_IsChecked_Lopora.SetValue( RadioButton.ValueProperty, "Lopora" );
            var 
                Spectrogram_ColorScheme_IsChecked_Lopora_Binding = new BindingExtension();
            Spectrogram_ColorScheme_IsChecked_Lopora_Binding.Path = "Spectrogram_ColorScheme_IsChecked_Lopora";
            var 
                Spectrogram_ColorScheme_IsChecked_Lopora_BindingBindingBase = ((IMarkupExtension<BindingBase>)Spectrogram_ColorScheme_IsChecked_Lopora_Binding).ProvideValue( null );
            Spectrogram_ColorScheme_IsChecked_Lopora.SetBinding( RadioButton.IsCheckedProperty, Spectrogram_ColorScheme_IsChecked_Lopora_BindingBindingBase );
            Spectrogram_ColorScheme_IsChecked_Lopora.SetValue( VisualElement.BackgroundColorProperty, Color.Transparent );
            SpectrogramSectionColorScheme_Grid.Children.Add( Spectrogram_ColorScheme_IsChecked_Lopora );
            var 
                Spectrogram_ColorScheme_Inferno_Label = new Xamarin.Forms.Label();
            Spectrogram_ColorScheme_Inferno_Label.SetValue( Xamarin.Forms.Grid.RowProperty, 6 );
            Spectrogram_ColorScheme_Inferno_Label.SetValue( Xamarin.Forms.Grid.ColumnProperty, 0 );
            Spectrogram_ColorScheme_Inferno_Label.SetValue( View.MarginProperty, new Thickness(16, 0, 16, 0) );
            Spectrogram_ColorScheme_Inferno_Label.SetValue( Label.VerticalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center") );
            Spectrogram_ColorScheme_Inferno_Label.SetValue( Label.TextProperty, "Inferno" );
            SpectrogramSectionColorScheme_Grid.Children.Add( Spectrogram_ColorScheme_Inferno_Label );
            var 
                Spectrogram_ColorScheme_Inferno = new VoiceTools.Core.Controls.SpectrogramColorSchemeView();
            Spectrogram_ColorScheme_Inferno.SetValue( Xamarin.Forms.Grid.RowProperty, 6 );
            Spectrogram_ColorScheme_Inferno.SetValue( Xamarin.Forms.Grid.ColumnProperty, 1 );
            Spectrogram_ColorScheme_Inferno.SetValue( VisualElement.HeightRequestProperty, 16d );
            Spectrogram_ColorScheme_Inferno.SetValue( View.VerticalOptionsProperty, LayoutOptions.Center );
            Spectrogram_ColorScheme_Inferno.SetValue( VoiceTools.Core.Controls.SpectrogramColorSchemeView.ColorSchemeProperty, VoiceTools.Core.Controls.SpectrogramView.SpectrogramColorSchemeEnum.Inferno );
            SpectrogramSectionColorScheme_Grid.Children.Add( Spectrogram_ColorScheme_Inferno );
            var 
                Spectrogram_ColorScheme_IsChecked_Inferno = new Xamarin.Forms.RadioButton();
            Spectrogram_ColorScheme_IsChecked_Inferno.SetValue( Xamarin.Forms.Grid.RowProperty, 6 );
            Spectrogram_ColorScheme_IsChecked_Inferno.SetValue( Xamarin.Forms.Grid.ColumnProperty, 2 );
            Spectrogram_ColorScheme_IsChecked_Inferno.SetValue( RadioButton.ContentProperty, "" );
            Spectrogram_ColorScheme_IsChecked_Inferno.SetValue( RadioButton.ValueProperty, "Inferno" );
            var 
                Spectrogram_ColorScheme_IsChecked_Inferno_Binding = new BindingExtension();
            Spectrogram_ColorScheme_IsChecked_Inferno_Binding.Path = "Spectrogram_ColorScheme_IsChecked_Inferno";
            var 
                Spectrogram_ColorScheme_IsChecked_Inferno_BindingBindingBase = ((IMarkupExtension<BindingBase>)Spectrogram_ColorScheme_IsChecked_Inferno_Binding).ProvideValue( null );
            Spectrogram_ColorScheme_IsChecked_Inferno.SetBinding( RadioButton.IsCheckedProperty, Spectrogram_ColorScheme_IsChecked_Inferno_BindingBindingBase );
            Spectrogram_ColorScheme_IsChecked_Inferno.SetValue( VisualElement.BackgroundColorProperty, Color.Transparent );
            SpectrogramSectionColorScheme_Grid.Children.Add( Spectrogram_ColorScheme_IsChecked_Inferno );
            SpectrogramSectionColorScheme.View = SpectrogramSectionColorScheme_Grid;
            SpectrogramSection.Add( SpectrogramSectionColorScheme );
            var 
                SpectrogramSectionScale = new Xamarin.Forms.ViewCell();
            var 
                SpectrogramSectionScale_Grid = new Xamarin.Forms.Grid();
            SpectrogramSectionScale_Grid.SetValue( RadioButtonGroup.GroupNameProperty, "Spectrogram_Scale" );
            var 
                SpectrogramSectionScale_Grid_Binding = new BindingExtension();
            SpectrogramSectionScale_Grid_Binding.Path = "Spectrogram_Scale";
            var 
                SpectrogramSectionScale_Grid_BindingBindingBase = ((IMarkupExtension<BindingBase>)SpectrogramSectionScale_Grid_Binding).ProvideValue( null );
            SpectrogramSectionScale_Grid.SetBinding( RadioButtonGroup.SelectedValueProperty, SpectrogramSectionScale_Grid_BindingBindingBase );
            SpectrogramSectionScale_Grid.SetValue( VisualElement.BackgroundColorProperty, Color.Transparent );
            SpectrogramSectionScale_Grid.SetValue( View.MarginProperty, new Thickness(16, 5, 16, 5) );
            var 
                SpectrogramSectionScale_Grid_ColumnDefinition1 = new Xamarin.Forms.ColumnDefinition();
            SpectrogramSectionScale_Grid_ColumnDefinition1.SetValue( ColumnDefinition.WidthProperty, new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("auto") );
            SpectrogramSectionScale_Grid.ColumnDefinitions.Add( SpectrogramSectionScale_Grid_ColumnDefinition1 );
            var 
                SpectrogramSectionScale_Grid_ColumnDefinition2 = new Xamarin.Forms.ColumnDefinition();
            SpectrogramSectionScale_Grid_ColumnDefinition2.SetValue( ColumnDefinition.WidthProperty, new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*") );
            SpectrogramSectionScale_Grid.ColumnDefinitions.Add( SpectrogramSectionScale_Grid_ColumnDefinition2 );
            var 
                SpectrogramSectionScale_Grid_ColumnDefinition3 = new Xamarin.Forms.ColumnDefinition();
            SpectrogramSectionScale_Grid_ColumnDefinition3.SetValue( ColumnDefinition.WidthProperty, new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("auto") );
            SpectrogramSectionScale_Grid.ColumnDefinitions.Add( SpectrogramSectionScale_Grid_ColumnDefinition3 );
            var 
                Spectrogram_Scale_Label = new Xamarin.Forms.Label();
            Spectrogram_Scale_Label.SetValue( Xamarin.Forms.Grid.RowProperty, 0 );
            Spectrogram_Scale_Label.SetValue( Xamarin.Forms.Grid.ColumnProperty, 0 );
            Spectrogram_Scale_Label.SetValue( Xamarin.Forms.Grid.ColumnSpanProperty, 3 );
            Spectrogram_Scale_Label.SetValue( Label.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Spectrogram_Scale );
            Spectrogram_Scale_Label.SetValue( Label.VerticalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center") );
            SpectrogramSectionScale_Grid.Children.Add( Spectrogram_Scale_Label );
            var 
                Spectrogram_Scale_ERB_Label = new Xamarin.Forms.Label();
            Spectrogram_Scale_ERB_Label.SetValue( Xamarin.Forms.Grid.RowProperty, 1 );
            Spectrogram_Scale_ERB_Label.SetValue( Xamarin.Forms.Grid.ColumnProperty, 0 );
            Spectrogram_Scale_ERB_Label.SetValue( View.MarginProperty, new Thickness(16, 0, 16, 0) );
            Spectrogram_Scale_ERB_Label.SetValue( Label.VerticalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center") );
            Spectrogram_Scale_ERB_Label.SetValue( Label.TextProperty, "ERB" );
            SpectrogramSectionScale_Grid.Children.Add( Spectrogram_Scale_ERB_Label );
            var 
                Spectrogram_Scale_ERB = new VoiceTools.Core.Controls.SpectrogramScaleView();
            Spectrogram_Scale_ERB.SetValue( Xamarin.Forms.Grid.RowProperty, 1 );
            Spectrogram_Scale_ERB.SetValue( Xamarin.Forms.Grid.ColumnProperty, 1 );
            Spectrogram_Scale_ERB.SetValue( VisualElement.HeightRequestProperty, 16d );
            Spectrogram_Scale_ERB.SetValue( View.VerticalOptionsProperty, LayoutOptions.Center );
            Spectrogram_Scale_ERB.SetValue( VoiceTools.Core.Controls.SpectrogramScaleView.SpectrogramScaleProperty, VoiceTools.Core.Controls.SpectrogramView.SpectrogramScaleEnum.ERB );
            SpectrogramSectionScale_Grid.Children.Add( Spectrogram_Scale_ERB );
            var 
                Spectrogram_Scale_IsChecked_ERB = new Xamarin.Forms.RadioButton();
            Spectrogram_Scale_IsChecked_ERB.SetValue( Xamarin.Forms.Grid.RowProperty, 1 );
            Spectrogram_Scale_IsChecked_ERB.SetValue( Xamarin.Forms.Grid.ColumnProperty, 2 );
            Spectrogram_Scale_IsChecked_ERB.SetValue( RadioButton.ContentProperty, "" );
            Spectrogram_Scale_IsChecked_ERB.SetValue( RadioButton.ValueProperty, "ERB" );
            var 
                Spectrogram_Scale_IsChecked_ERB_Binding = new BindingExtension();
            Spectrogram_Scale_IsChecked_ERB_Binding.Path = "Spectrogram_Scale_IsChecked_ERB";
            var 
                Spectrogram_Scale_IsChecked_ERB_BindingBindingBase = ((IMarkupExtension<BindingBase>)Spectrogram_Scale_IsChecked_ERB_Binding).ProvideValue( null );
            Spectrogram_Scale_IsChecked_ERB.SetBinding( RadioButton.IsCheckedProperty, Spectrogram_Scale_IsChecked_ERB_BindingBindingBase );
            Spectrogram_Scale_IsChecked_ERB.SetValue( VisualElement.BackgroundColorProperty, Color.Transparent );
            SpectrogramSectionScale_Grid.Children.Add( Spectrogram_Scale_IsChecked_ERB );
            var 
                Spectrogram_Scale_Mel_Label = new Xamarin.Forms.Label();
            Spectrogram_Scale_Mel_Label.SetValue( Xamarin.Forms.Grid.RowProperty, 2 );
            Spectrogram_Scale_Mel_Label.SetValue( Xamarin.Forms.Grid.ColumnProperty, 0 );
            Spectrogram_Scale_Mel_Label.SetValue( View.MarginProperty, new Thickness(16, 0, 16, 0) );
            Spectrogram_Scale_Mel_Label.SetValue( Label.VerticalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center") );
            Spectrogram_Scale_Mel_Label.SetValue( Label.TextProperty, "Mel" );
            SpectrogramSectionScale_Grid.Children.Add( Spectrogram_Scale_Mel_Label );
            var 
                Spectrogram_Scale_Mel = new VoiceTools.Core.Controls.SpectrogramScaleView();
            Spectrogram_Scale_Mel.SetValue( Xamarin.Forms.Grid.RowProperty, 2 );
            Spectrogram_Scale_Mel.SetValue( Xamarin.Forms.Grid.ColumnProperty, 1 );
            Spectrogram_Scale_Mel.SetValue( VisualElement.HeightRequestProperty, 16d );
            Spectrogram_Scale_Mel.SetValue( View.VerticalOptionsProperty, LayoutOptions.Center );
            Spectrogram_Scale_Mel.SetValue( VoiceTools.Core.Controls.SpectrogramScaleView.SpectrogramScaleProperty, VoiceTools.Core.Controls.SpectrogramView.SpectrogramScaleEnum.Mel );
            SpectrogramSectionScale_Grid.Children.Add( Spectrogram_Scale_Mel );
            var 
                Spectrogram_Scale_IsChecked_Mel = new Xamarin.Forms.RadioButton();
            Spectrogram_Scale_IsChecked_Mel.SetValue( Xamarin.Forms.Grid.RowProperty, 2 );
            Spectrogram_Scale_IsChecked_Mel.SetValue( Xamarin.Forms.Grid.ColumnProperty, 2 );
            Spectrogram_Scale_IsChecked_Mel.SetValue( RadioButton.ContentProperty, "" );
            Spectrogram_Scale_IsChecked_Mel.SetValue( RadioButton.ValueProperty, "Mel" );
            var 
                Spectrogram_Scale_IsChecked_Mel_Binding = new BindingExtension();
            Spectrogram_Scale_IsChecked_Mel_Binding.Path = "Spectrogram_Scale_IsChecked_Mel";
            var 
                Spectrogram_Scale_IsChecked_Mel_BindingBindingBase = ((IMarkupExtension<BindingBase>)Spectrogram_Scale_IsChecked_Mel_Binding).ProvideValue( null );
            Spectrogram_Scale_IsChecked_Mel.SetBinding( RadioButton.IsCheckedProperty, Spectrogram_Scale_IsChecked_Mel_BindingBindingBase );
            Spectrogram_Scale_IsChecked_Mel.SetValue( VisualElement.BackgroundColorProperty, Color.Transparent );
            SpectrogramSectionScale_Grid.Children.Add( Spectrogram_Scale_IsChecked_Mel );
            var 
                Spectrogram_Scale_Linear_Label = new Xamarin.Forms.Label();
            Spectrogram_Scale_Linear_Label.SetValue( Xamarin.Forms.Grid.RowProperty, 3 );
            Spectrogram_Scale_Linear_Label.SetValue( Xamarin.Forms.Grid.ColumnProperty, 0 );
            Spectrogram_Scale_Linear_Label.SetValue( View.MarginProperty, new Thickness(16, 0, 16, 0) );
            Spectrogram_Scale_Linear_Label.SetValue( Label.VerticalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center") );
            Spectrogram_Scale_Linear_Label.SetValue( Label.TextProperty, "Linear" );
            SpectrogramSectionScale_Grid.Children.Add( Spectrogram_Scale_Linear_Label );
            var 
                Spectrogram_Scale_Linear = new VoiceTools.Core.Controls.SpectrogramScaleView();
            Spectrogram_Scale_Linear.SetValue( Xamarin.Forms.Grid.RowProperty, 3 );
            Spectrogram_Scale_Linear.SetValue( Xamarin.Forms.Grid.ColumnProperty, 1 );
            Spectrogram_Scale_Linear.SetValue( VisualElement.HeightRequestProperty, 16d );
            Spectrogram_Scale_Linear.SetValue( View.VerticalOptionsProperty, LayoutOptions.Center );
            Spectrogram_Scale_Linear.SetValue( VoiceTools.Core.Controls.SpectrogramScaleView.SpectrogramScaleProperty, VoiceTools.Core.Controls.SpectrogramView.SpectrogramScaleEnum.Linear );
            SpectrogramSectionScale_Grid.Children.Add( Spectrogram_Scale_Linear );
            var 
                Spectrogram_Scale_IsChecked_Linear = new Xamarin.Forms.RadioButton();
            Spectrogram_Scale_IsChecked_Linear.SetValue( Xamarin.Forms.Grid.RowProperty, 3 );
            Spectrogram_Scale_IsChecked_Linear.SetValue( Xamarin.Forms.Grid.ColumnProperty, 2 );
            Spectrogram_Scale_IsChecked_Linear.SetValue( RadioButton.ValueProperty, "Linear" );
            var 
                Spectrogram_Scale_IsChecked_Linear_Binding = new BindingExtension();
            Spectrogram_Scale_IsChecked_Linear_Binding.Path = "Spectrogram_Scale_IsChecked_Linear";
            var 
                Spectrogram_Scale_IsChecked_Linear_BindingBindingBase = ((IMarkupExtension<BindingBase>)Spectrogram_Scale_IsChecked_Linear_Binding).ProvideValue( null );
            Spectrogram_Scale_IsChecked_Linear.SetBinding( RadioButton.IsCheckedProperty, Spectrogram_Scale_IsChecked_Linear_BindingBindingBase );
            Spectrogram_Scale_IsChecked_Linear.SetValue( VisualElement.BackgroundColorProperty, Color.Transparent );
            SpectrogramSectionScale_Grid.Children.Add( Spectrogram_Scale_IsChecked_Linear );
            var 
                Spectrogram_Scale_Logarithmic_Label = new Xamarin.Forms.Label();
            Spectrogram_Scale_Logarithmic_Label.SetValue( Xamarin.Forms.Grid.RowProperty, 4 );
            Spectrogram_Scale_Logarithmic_Label.SetValue( Xamarin.Forms.Grid.ColumnProperty, 0 );
            Spectrogram_Scale_Logarithmic_Label.SetValue( View.MarginProperty, new Thickness(16, 0, 16, 0) );
            Spectrogram_Scale_Logarithmic_Label.SetValue( Label.VerticalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center") );
            Spectrogram_Scale_Logarithmic_Label.SetValue( Label.TextProperty, "Logarithmic" );
            SpectrogramSectionScale_Grid.Children.Add( Spectrogram_Scale_Logarithmic_Label );
            var 
                Spectrogram_Scale_Logarithmic = new VoiceTools.Core.Controls.SpectrogramScaleView();
            Spectrogram_Scale_Logarithmic.SetValue( Xamarin.Forms.Grid.RowProperty, 4 );
            Spectrogram_Scale_Logarithmic.SetValue( Xamarin.Forms.Grid.ColumnProperty, 1 );
            Spectrogram_Scale_Logarithmic.SetValue( VisualElement.HeightRequestProperty, 16d );
            Spectrogram_Scale_Logarithmic.SetValue( View.VerticalOptionsProperty, LayoutOptions.Center );
            Spectrogram_Scale_Logarithmic.SetValue( VoiceTools.Core.Controls.SpectrogramScaleView.SpectrogramScaleProperty, VoiceTools.Core.Controls.SpectrogramView.SpectrogramScaleEnum.Logarithmic );
            SpectrogramSectionScale_Grid.Children.Add( Spectrogram_Scale_Logarithmic );
            var 
                Spectrogram_Scale_IsChecked_Logarithmic = new Xamarin.Forms.RadioButton();
            Spectrogram_Scale_IsChecked_Logarithmic.SetValue( Xamarin.Forms.Grid.RowProperty, 4 );
            Spectrogram_Scale_IsChecked_Logarithmic.SetValue( Xamarin.Forms.Grid.ColumnProperty, 2 );
            Spectrogram_Scale_IsChecked_Logarithmic.SetValue( RadioButton.ContentProperty, "" );
            Spectrogram_Scale_IsChecked_Logarithmic.SetValue( RadioButton.ValueProperty, "Logarithmic" );
            var 
                Spectrogram_Scale_IsChecked_Logarithmic_Binding = new BindingExtension();
            Spectrogram_Scale_IsChecked_Logarithmic_Binding.Path = "Spectrogram_Scale_IsChecked_Logarithmic";
            var 
                Spectrogram_Scale_IsChecked_Logarithmic_BindingBindingBase = ((IMarkupExtension<BindingBase>)Spectrogram_Scale_IsChecked_Logarithmic_Binding).ProvideValue( null );
            Spectrogram_Scale_IsChecked_Logarithmic.SetBinding( RadioButton.IsCheckedProperty, Spectrogram_Scale_IsChecked_Logarithmic_BindingBindingBase );
            Spectrogram_Scale_IsChecked_Logarithmic.SetValue( VisualElement.BackgroundColorProperty, Color.Transparent );
            SpectrogramSectionScale_Grid.Children.Add( Spectrogram_Scale_IsChecked_Logarithmic );
            SpectrogramSectionScale.View = SpectrogramSectionScale_Grid;
            SpectrogramSection.Add( SpectrogramSectionScale );
            var 
                SpectrogramSection_ShowPitch = new Xamarin.Forms.SwitchCell();
            SpectrogramSection_ShowPitch.SetValue( Xamarin.Forms.SwitchCell.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Spectrogram_ShowPitch );
            var 
                SpectrogramSection_ShowPitch_Value = new BindingExtension();
            SpectrogramSection_ShowPitch_Value.Path = "Spectrogram_ShowPitch";
            var 
                SpectrogramSection_ShowPitch_ValueBindingBase = ((IMarkupExtension<BindingBase>)SpectrogramSection_ShowPitch_Value).ProvideValue( null );
            SpectrogramSection_ShowPitch.SetBinding( Xamarin.Forms.SwitchCell.OnProperty, SpectrogramSection_ShowPitch_ValueBindingBase );
            SpectrogramSection.Add( SpectrogramSection_ShowPitch );
            var 
                SpectrogramSection_ShowR1 = new Xamarin.Forms.SwitchCell();
            SpectrogramSection_ShowR1.SetValue( Xamarin.Forms.SwitchCell.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Spectrogram_ShowR1 );
            SpectrogramSection_ShowR1.SetBinding( Xamarin.Forms.SwitchCell.OnProperty, "Spectrogram_ShowR1" );
            SpectrogramSection.Add( SpectrogramSection_ShowR1 );
            var 
                SpectrogramSection_ShowR2 = new Xamarin.Forms.SwitchCell();
            SpectrogramSection_ShowR2.SetValue( Xamarin.Forms.SwitchCell.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Spectrogram_ShowR2 );
            SpectrogramSection_ShowR2.SetBinding( Xamarin.Forms.SwitchCell.OnProperty, "Spectrogram_ShowR2" );
            SpectrogramSection.Add( SpectrogramSection_ShowR2 );
            TableView.Root.Add( SpectrogramSection );
            var 
                ResetSection = new Xamarin.Forms.TableSection();
            ResetSection.SetValue( TableSectionBase.TitleProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Reset );
            var 
                ResetSectionViewCell_Reset = new Xamarin.Forms.ViewCell();
            var 
                ResetSectionViewCell_Reset_Button = new Xamarin.Forms.Button();
            ResetSectionViewCell_Reset_Button.SetValue( Xamarin.Forms.Button.PaddingProperty, new Thickness(0, 0, 0, 0) );
            ResetSectionViewCell_Reset_Button.SetValue( View.MarginProperty, new Thickness(0, 0, 0, 0) );
            ResetSectionViewCell_Reset_Button.SetValue( Xamarin.Forms.Button.TextProperty, VoiceTools.Core.Properties.Resources.Settings_UI_Reset_Action );
            var 
                ResetSectionViewCell_Reset_Button_Command = new BindingExtension();
            ResetSectionViewCell_Reset_Button_Command.Path = "Reset_Command";
            var 
                ResetSectionViewCell_Reset_Button_CommandBindingBase = ((IMarkupExtension<BindingBase>)ResetSectionViewCell_Reset_Button_Command).ProvideValue( null );
            ResetSectionViewCell_Reset_Button.SetBinding( Xamarin.Forms.Button.CommandProperty, ResetSectionViewCell_Reset_Button_CommandBindingBase );
            ResetSectionViewCell_Reset.View = ResetSectionViewCell_Reset_Button;
            ResetSection.Add( ResetSectionViewCell_Reset );
            TableView.Root.Add( ResetSection );
            Content = TableView;
        }
    }
}
