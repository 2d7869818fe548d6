// Stand-in for the Windows Runtime XAML: items controls (ItemsControl, ListView, GridView, FlipView),
// template selection, menu flyouts and CollectionViewSource: one container per item, built from the
// item template with the item as its DataContext.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Markup;

namespace Windows.UI.Xaml.Controls
{
    public enum ListViewSelectionMode { None, Single, Multiple }
    public enum ListViewReorderMode { Disabled, Enabled }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList<object> removedItems, IList<object> addedItems) { RemovedItems = removedItems; AddedItems = addedItems; }
        public IList<object> AddedItems { get; }
        public IList<object> RemovedItems { get; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public sealed class ItemClickEventArgs : RoutedEventArgs
    {
        public object ClickedItem { get; internal set; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class DataTemplateSelector
    {
        protected virtual DataTemplate SelectTemplateCore(object item, DependencyObject container) { return null; }
        internal DataTemplate Select(object item, DependencyObject container) { return SelectTemplateCore(item, container); }
    }

    [ContentProperty(Name = "Items")]
    public class ItemsControl : Control
    {
        private readonly Kids<object> items;
        private readonly List<FrameworkElement> containers = new List<FrameworkElement>();
        private bool filling;

        public ItemsControl() { items = new Kids<object>(null) { Changed = () => { if (!filling) ItemsChanged(); } }; }

        public IList<object> Items { get { return items; } }

        public object ItemsSource
        {
            get { return G<object>(); }
            set
            {
                var old = ItemsSource as INotifyCollectionChanged;
                if (!S(value)) return;
                if (old != null) old.CollectionChanged -= SourceChanged;
                var now = value as INotifyCollectionChanged;
                if (now != null) now.CollectionChanged += SourceChanged;
                Fill();
            }
        }

        public DataTemplate ItemTemplate { get { return G<DataTemplate>(); } set { if (S(value)) Regenerate(); } }
        public ItemsPanelTemplate ItemsPanel { get; set; }
        public DataTemplateSelector ItemTemplateSelector { get { return G<DataTemplateSelector>(); } set { if (S(value)) Regenerate(); } }

        public DependencyObject ContainerFromItem(object item)
        {
            int i = items.IndexOf(item);
            return i < 0 ? null : ContainerFromIndex(i);
        }

        public DependencyObject ContainerFromIndex(int index)
        {
            return index >= 0 && index < containers.Count ? containers[index] : null;
        }

        private void SourceChanged(object sender, NotifyCollectionChangedEventArgs e) { Fill(); }

        private void Fill()
        {
            filling = true;
            try
            {
                items.Clear();
                var source = ItemsSource as IEnumerable;
                if (source != null) foreach (var o in source) items.Add(o);
            }
            finally { filling = false; }
            ItemsChanged();
        }

        internal virtual void ItemsChanged() { Regenerate(); }

        private void Regenerate()
        {
            foreach (var c in containers) Orphan(c);
            containers.Clear();
            foreach (var item in items)
            {
                var fe = item as FrameworkElement;
                if (fe == null)
                {
                    var cc = new ContentControl { DataContext = item, Content = item };
                    cc.ContentTemplate = ItemTemplateSelector?.Select(item, cc) ?? ItemTemplate;
                    fe = cc;
                }
                containers.Add(fe);
                Adopt(fe);
            }
        }

        internal override IEnumerable<DependencyObject> LogicalChildren() { return base.LogicalChildren().Concat(containers); }
    }

    public class ListViewBase : Selector
    {
        public ListViewBase() { SelectedItems = new Picks(this); }
        public ListViewSelectionMode SelectionMode { get; set; } = ListViewSelectionMode.Single;
        public IList<object> SelectedItems { get; }
        public bool IsItemClickEnabled { get; set; }
        public ListViewReorderMode ReorderMode { get; set; }
        public event ItemClickEventHandler ItemClick;

        internal void RaiseItemClick(object item) { ItemClick?.Invoke(this, new ItemClickEventArgs { OriginalSource = this, ClickedItem = item }); }

        private sealed class Picks : Collection<object>
        {
            private readonly ListViewBase owner;
            internal Picks(ListViewBase owner) { this.owner = owner; }
            protected override void InsertItem(int index, object item) { base.InsertItem(index, item); owner.RaiseSelectionChanged(new[] { item }, new object[0]); }
            protected override void RemoveItem(int index) { var o = this[index]; base.RemoveItem(index); owner.RaiseSelectionChanged(new object[0], new[] { o }); }
            protected override void ClearItems() { var all = this.ToArray(); base.ClearItems(); if (all.Length > 0) owner.RaiseSelectionChanged(new object[0], all); }
        }
    }

    public class ListView : ListViewBase { }

    public class GridView : ListViewBase { }

    public class FlipView : Selector { }

    public sealed class ItemsPanelTemplate : DependencyObject { }

    public class MenuFlyoutItemBase : Control { }

    public class MenuFlyoutItem : MenuFlyoutItemBase
    {
        public string Text { get; set; }
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }
        public event RoutedEventHandler Click;

        internal void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
            if (Command != null && Command.CanExecute(CommandParameter)) Command.Execute(CommandParameter);
        }
    }

    [ContentProperty(Name = "Items")]
    public class MenuFlyout : FlyoutBase
    {
        public MenuFlyout() { Items = new Kids<MenuFlyoutItemBase>(this); }
        public IList<MenuFlyoutItemBase> Items { get; }
        internal override IEnumerable<DependencyObject> LogicalChildren() { return Items; }
    }
}

namespace Windows.UI.Xaml.Data
{
    public class CollectionViewSource : DependencyObject
    {
        private readonly ViewList view;
        public CollectionViewSource() { view = new ViewList(this); }
        public object Source { get { return G<object>(); } set { if (S(value)) view.Hook(); } }
        public bool IsSourceGrouped { get { return G(false); } set { if (S(value)) view.Hook(); } }
        public object View { get { return view; } }

        // The items of Source; with IsSourceGrouped the items of each group, in order.
        private sealed class ViewList : IEnumerable, INotifyCollectionChanged
        {
            private readonly CollectionViewSource cvs;
            private readonly List<INotifyCollectionChanged> hooked = new List<INotifyCollectionChanged>();
            internal ViewList(CollectionViewSource cvs) { this.cvs = cvs; }
            public event NotifyCollectionChangedEventHandler CollectionChanged;

            internal void Hook()
            {
                foreach (var h in hooked) h.CollectionChanged -= Reset;
                hooked.Clear();
                var all = new List<object> { cvs.Source };
                if (cvs.IsSourceGrouped && cvs.Source is IEnumerable) all.AddRange(((IEnumerable)cvs.Source).Cast<object>());
                foreach (var h in all.OfType<INotifyCollectionChanged>()) { h.CollectionChanged += Reset; hooked.Add(h); }
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            private void Reset(object sender, NotifyCollectionChangedEventArgs e) { Hook(); }

            public IEnumerator GetEnumerator()
            {
                var source = cvs.Source as IEnumerable;
                if (source == null) return Enumerable.Empty<object>().GetEnumerator();
                return (cvs.IsSourceGrouped ? source.Cast<object>().OfType<IEnumerable>().SelectMany(g => g.Cast<object>()) : source.Cast<object>()).GetEnumerator();
            }
        }
    }
}
