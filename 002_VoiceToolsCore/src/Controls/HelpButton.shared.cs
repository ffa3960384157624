/*
 * Shows an image that, when tapped, pops up an alert with a bindable title and text. The
 * constructor fixes a 48 by 48 size and attaches a tap recognizer. The tap handler climbs the
 * element tree to the nearest enclosing Page and shows the alert there, so a tap does nothing
 * until the control sits inside a page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace VoiceTools.Core.Controls
{
    [Preserve(AllMembers = true)]
    public class HelpButton : Image
    {
        private static string BUTTON_IMAGE = "help";

        /// <summary>
        /// Defaults to null. One-way binding carries view-model changes into the control but never
        /// back.
        /// </summary>
        public static readonly BindableProperty HelpTextProperty =
            BindableProperty.Create(
                    propertyName: nameof(HelpText),
                                returnType: typeof(string),
                                declaringType: typeof(HelpButton),
                                defaultValue: default(string),
                                defaultBindingMode: BindingMode.OneWay);

        public string HelpText
        {
            get { return (string)this.GetValue(HelpTextProperty); }
            set { this.SetValue(HelpTextProperty, value); }
        }

        public static readonly BindableProperty HelpTitleProperty =
            BindableProperty.Create(
                    propertyName: nameof(HelpTitle),
                                returnType: typeof(string),
                                declaringType: typeof(HelpButton),
                                defaultValue: default(string),
                                defaultBindingMode: BindingMode.OneWay);

        public string HelpTitle
        {
            get { return (string)this.GetValue(HelpTitleProperty); }
            set { this.SetValue(HelpTitleProperty, value); }
        }

        public HelpButton()
        {
            Source = BUTTON_IMAGE;
            HeightRequest = 48;
            WidthRequest = 48;
            BackgroundColor = Color.BlueViolet;

            // hook up the tap for each button
            var tap = new TapGestureRecognizer();
            tap.Tapped += ActionClick;
            GestureRecognizers.Add(tap);
        }

        private void ActionClick(object sender, EventArgs e)
        {

            // try to find the parent page, then show the help text in an alert on it.

            Element theparent;

            // The loop has an empty body: it stops at the first ancestor that is a Page, or at
            // null past the root.
            for (theparent = Parent;
                theparent != null && !(theparent is Page);
                theparent = theparent.Parent);

            // The control is not attached to a page yet, so the tap is ignored.
            if (!(theparent is Page))
                return;

            Page thepage = (Page)theparent;

            // The returned task is not awaited, so the handler returns while the alert is still
            // open.
            thepage.DisplayAlert(HelpTitle, HelpText, "Close");
        }
    }
}
