/*
 * Layers a help popup over a body view in one grid cell and steps it through a list that is built
 * at show time: InitialText first, then the HelpText of Body and its logical descendants in
 * depth-first order. ActionShow rebuilds the list and applies the colours. ShowItem moves the
 * index and hides the popup once it passes the end, while Close only hides it. OnParentSet ties
 * the control to its nearest Page, whose Appearing event triggers the one-time automatic show
 * recorded in Preferences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace VoiceTools.Core.Controls
{
    /// <summary>
    /// Overlays its content with help: InitialText first, then Next steps through the descendants
    /// that carry HelpText, and Close ends. Shows itself once per AutoShowID, the first time its
    /// page appears.
    /// </summary>
    [Preserve(AllMembers = true)]
    [ContentProperty(nameof(Body))]
    public class HelpContainer : ContentView
    {
        /// <summary>
        /// Attach this to any element under Body; null or empty values are left out of the steps.
        /// </summary>
        public static readonly BindableProperty HelpTextProperty =
            BindableProperty.CreateAttached("HelpText", typeof(string), typeof(HelpContainer), null);

        public static string GetHelpText(BindableObject view) => (string)view.GetValue(HelpTextProperty);

        public static void SetHelpText(BindableObject view, string value) => view.SetValue(HelpTextProperty, value);

        /// <summary>
        /// _popup and Body share the grid's single cell, so the popup is drawn over the body.
        /// </summary>
        private readonly Grid _grid = new Grid();
        private readonly StackLayout _popup = new StackLayout { IsVisible = false, VerticalOptions = LayoutOptions.Center, Margin = 16, Padding = 8 };
        private readonly Label _title = new Label { FontAttributes = FontAttributes.Bold, FontSize = 20 };
        private readonly Label _text = new Label { FontSize = 16 };
        private readonly Button _next = new Button { Text = Properties.Resources.Help_Container_Next };
        private readonly Button _close = new Button { Text = Properties.Resources.Help_Container_Close };
        private View _body;
        private Page _page;
        private List<string> _items = new List<string>();
        /// <summary>
        /// Position of the shown item in _items; Next shows the item after it.
        /// </summary>
        private int _index;

        public HelpContainer()
        {
            _next.Clicked += (s, e) => ShowItem(_index + 1);
            _close.Clicked += (s, e) => _popup.IsVisible = false;
            _popup.Children.Add(_title);
            _popup.Children.Add(_text);
            _popup.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End, Children = { _next, _close } });
            _grid.Children.Add(_popup);
            Content = _grid;
        }

        public string AutoShowID { get; set; }
        public string TitleText { get; set; }
        public string InitialText { get; set; }
        public Color ColorTitle { get; set; }
        public Color ColorPopup { get; set; }
        public Color ColorButtons { get; set; }
        public Color ColorText { get; set; }

        public View Body
        {
            get => _body;
            set
            {
                if (_body != null)
                {
                    _grid.Children.Remove(_body);
                }
                _body = value;
                // Inserting at index 0 keeps the new body under the popup, which was added in the
                // constructor.
                _grid.Children.Insert(0, value);
            }
        }

        public void ActionShow(object sender, EventArgs e)
        {
            // The list is rebuilt on every show, so HelpText set since the last show is picked up,
            // and InitialText is always the first item. For example, InitialText plus two tagged
            // views gives three items, and Next is shown on the first two only.
            _items = new List<string> { InitialText };
            _items.AddRange(Descendants(_body).Select(GetHelpText).Where(t => !string.IsNullOrEmpty(t)));
            _title.Text = TitleText;
            _title.BackgroundColor = ColorTitle;
            _popup.BackgroundColor = ColorPopup;
            _text.TextColor = ColorText;
            _next.BackgroundColor = _close.BackgroundColor = ColorButtons;
            _next.TextColor = _close.TextColor = ColorText;
            ShowItem(0);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Drops the handler from the previous page, so re-parenting never leaves an old page
            // triggering the show.
            if (_page != null)
            {
                _page.Appearing -= Page_Appearing;
            }
            Element parent = Parent;
            while (parent != null && !(parent is Page))
            {
                parent = parent.Parent;
            }
            // With no Page among the ancestors, _page stays null and the popup only appears
            // through ActionShow.
            _page = parent as Page;
            if (_page != null)
            {
                _page.Appearing += Page_Appearing;
            }
        }

        private void Page_Appearing(object sender, EventArgs e)
        {
            var key = "ShownHelp_" + AutoShowID;
            // Preferences keep the flag across runs, so each non-empty AutoShowID shows once, and
            // the flag is set before showing. An empty AutoShowID never shows automatically.
            if (!string.IsNullOrEmpty(AutoShowID) && !Preferences.Get(key, false))
            {
                Preferences.Set(key, true);
                ActionShow(this, EventArgs.Empty);
            }
        }

        private void ShowItem(int index)
        {
            _index = index;
            // An index at or past the end hides the popup, which ends the sequence.
            _popup.IsVisible = index < _items.Count;
            if (_popup.IsVisible)
            {
                _text.Text = _items[index];
                _next.IsVisible = index + 1 < _items.Count;
            }
        }

        private static IEnumerable<Element> Descendants(Element element)
        {
            if (element == null)
            {
                yield break;
            }
            // Pre-order: an element comes before its children, so Body's own HelpText follows
            // straight after InitialText.
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                foreach (var descendant in Descendants(child))
                {
                    yield return descendant;
                }
            }
        }
    }
}
