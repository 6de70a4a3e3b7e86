// Stand-in for Xamarin.CommunityToolkit (no registry here serves it): a tab view made of
// Xamarin.Forms views, a row of tab buttons above the chosen item's content.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]

namespace Xamarin.CommunityToolkit.UI.Views
{
    public class TabSelectionChangedEventArgs : EventArgs
    {
        public int NewPosition { get; set; }

        public int OldPosition { get; set; }
    }

    /// <summary>One tab: its title and its content.</summary>
    public class TabViewItem : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(TabViewItem), null);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TabViewItem), Color.Default);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }
    }

    [ContentProperty(nameof(TabItems))]
    public class TabView : ContentView
    {
        public static readonly BindableProperty TabStripBackgroundColorProperty =
            BindableProperty.Create(nameof(TabStripBackgroundColor), typeof(Color), typeof(TabView), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((TabView)bindable).tabStrip.BackgroundColor = (Color)newValue);

        public static readonly BindableProperty TabContentBackgroundColorProperty =
            BindableProperty.Create(nameof(TabContentBackgroundColor), typeof(Color), typeof(TabView), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((TabView)bindable).contents.BackgroundColor = (Color)newValue);

        readonly StackLayout tabStrip = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
        readonly Grid contents = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
        int selectedIndex;

        public TabView()
        {
            TabItems.CollectionChanged += TabItems_CollectionChanged;
            Content = new StackLayout { Spacing = 0, Children = { tabStrip, contents } };
        }

        public event EventHandler<TabSelectionChangedEventArgs> SelectionChanged;

        public ObservableCollection<TabViewItem> TabItems { get; } = new ObservableCollection<TabViewItem>();

        public Color TabStripBackgroundColor
        {
            get => (Color)GetValue(TabStripBackgroundColorProperty);
            set => SetValue(TabStripBackgroundColorProperty, value);
        }

        public Color TabContentBackgroundColor
        {
            get => (Color)GetValue(TabContentBackgroundColorProperty);
            set => SetValue(TabContentBackgroundColorProperty, value);
        }

        public View TabIndicatorView { get; set; }

        public double TabIndicatorHeight { get; set; }

        public bool IsSwipeEnabled { get; set; }

        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (value == selectedIndex) return;
                int old = selectedIndex;
                selectedIndex = value;
                ShowSelected();
                SelectionChanged?.Invoke(this, new TabSelectionChangedEventArgs { NewPosition = value, OldPosition = old });
            }
        }

        void TabItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            tabStrip.Children.Clear();
            contents.Children.Clear();
            foreach (TabViewItem item in TabItems)
            {
                var button = new Button { Text = item.Text, TextColor = item.TextColor, BackgroundColor = Color.Transparent, HorizontalOptions = LayoutOptions.FillAndExpand };
                button.Clicked += (o, args) => SelectedIndex = TabItems.IndexOf(item);
                tabStrip.Children.Add(button);
                contents.Children.Add(item);
            }
            ShowSelected();
        }

        void ShowSelected()
        {
            for (int i = 0; i < TabItems.Count; i++)
            {
                TabItems[i].IsVisible = i == selectedIndex;
            }
        }
    }
}
