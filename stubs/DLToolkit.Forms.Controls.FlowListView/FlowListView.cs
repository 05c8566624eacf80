// Stand-in for DLToolkit's FlowListView: a ListView that lays FlowItemsSource out in rows of
// FlowColumnCount cells built from FlowColumnTemplate; tapping a cell raises FlowItemTapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowColumnCountProperty =
            BindableProperty.Create(nameof(FlowColumnCount), typeof(int), typeof(FlowListView), 1,
                propertyChanged: (b, o, n) => ((FlowListView)b).Rebuild());
        public static readonly BindableProperty FlowItemsSourceProperty =
            BindableProperty.Create(nameof(FlowItemsSource), typeof(IEnumerable), typeof(FlowListView),
                propertyChanged: (b, o, n) => ((FlowListView)b).OnSourceChanged(o, n));
        public static readonly BindableProperty FlowColumnTemplateProperty =
            BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView),
                propertyChanged: (b, o, n) => ((FlowListView)b).Rebuild());

        public event EventHandler<ItemTappedEventArgs> FlowItemTapped;

        public FlowListView()
        {
            SelectionMode = ListViewSelectionMode.None;
        }

        /// <summary>No set-up is needed; kept because the app calls it once at start.</summary>
        public static void Init() { }

        public int FlowColumnCount { get { return (int)GetValue(FlowColumnCountProperty); } set { SetValue(FlowColumnCountProperty, value); } }
        public IEnumerable FlowItemsSource { get { return (IEnumerable)GetValue(FlowItemsSourceProperty); } set { SetValue(FlowItemsSourceProperty, value); } }
        public DataTemplate FlowColumnTemplate { get { return (DataTemplate)GetValue(FlowColumnTemplateProperty); } set { SetValue(FlowColumnTemplateProperty, value); } }

        void OnSourceChanged(object oldValue, object newValue)
        {
            if (oldValue is INotifyCollectionChanged oldNotify)
                oldNotify.CollectionChanged -= OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newNotify)
                newNotify.CollectionChanged += OnCollectionChanged;
            Rebuild();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Rebuild();
        }

        void Rebuild()
        {
            int columns = Math.Max(1, FlowColumnCount);
            var rows = new List<List<object>>();
            if (FlowItemsSource != null)
            {
                foreach (object item in FlowItemsSource)
                {
                    if (rows.Count == 0 || rows[rows.Count - 1].Count == columns)
                        rows.Add(new List<object>(columns));
                    rows[rows.Count - 1].Add(item);
                }
            }
            // A fresh template makes the ListView rebuild its cells (e.g. after a column change).
            ItemTemplate = new DataTemplate(() => new RowCell(this));
            ItemsSource = rows;
        }

        View CreateSlot(IList row, object item, int index)
        {
            var view = (View)FlowColumnTemplate.CreateContent();
            view.BindingContext = item;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => FlowItemTapped?.Invoke(this, new ItemTappedEventArgs(row, item, index));
            view.GestureRecognizers.Add(tap);
            return view;
        }

        class RowCell : ViewCell
        {
            readonly FlowListView _owner;

            public RowCell(FlowListView owner)
            {
                _owner = owner;
            }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                var row = BindingContext as IList;
                int columns = Math.Max(1, _owner.FlowColumnCount);
                var grid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
                for (int i = 0; i < columns; i++)
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                if (row != null)
                {
                    var rows = _owner.ItemsSource as IList;
                    int first = (rows != null ? rows.IndexOf(row) : 0) * columns;
                    for (int i = 0; i < row.Count && i < columns; i++)
                        grid.Children.Add(_owner.CreateSlot(row, row[i], first + i), i, 0);
                }
                View = grid;
            }
        }
    }
}
