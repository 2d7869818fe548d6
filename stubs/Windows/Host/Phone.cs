// Stand-in for the phone and its user, part of the host (not a Windows Runtime type), for tests:
// launch the app as the start command does (UI thread, virtual clock), run code on the UI thread and
// wait until idle, find elements of the shown page, raise the user's events, press the back key,
// answer the open dialog, advance the clock, exit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Windows.Phone.UI.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;

namespace StandIn
{
    public static class Phone
    {
        private static UiThread ui;
        private static Thread thread;

        public static void Launch<TApp>(params string[] args) where TApp : Application, new() { Launch(typeof(TApp), args); }

        private static void Launch(Type app, string[] args)
        {
            if (ui != null) throw new InvalidOperationException("The app is running; call Phone.Exit() first.");
            ui = UiThread.Begin(true);
            Application.Launch(p => Activator.CreateInstance(app), args);
            thread = new Thread(ui.Run) { IsBackground = true, Name = "UI" };
            thread.Start();
            ui.WaitIdle();
        }

        private static UiThread Ui { get { return ui ?? throw new InvalidOperationException("The app is not launched."); } }

        public static void Run(Action action) { Run(() => { action(); return 0; }); }

        public static T Run<T>(Func<T> func)
        {
            T result = Ui.Invoke(func);
            ui.WaitIdle();
            return result;
        }

        public static void Advance(TimeSpan by) { Ui.Advance(by); }

        // The hardware back key; true when the app handled it.
        public static bool Back() { return Run(() => HardwareButtons.Press()); }

        public static Frame Frame { get { return Window.Current.Content as Frame; } }

        public static Page Page { get { return Frame?.Content as Page; } }

        public static T Find<T>(string name) where T : class
        {
            return Run(() =>
            {
                var shown = Tree().ToList();
                foreach (var d in shown)
                {
                    object hit = null;
                    if ((d as FrameworkElement)?.Name == name) hit = d;
                    else if (d.Names != null) d.Names.TryGetValue(name, out hit);
                    if (hit is T && shown.Contains(hit as DependencyObject)) return (T)hit;
                }
                throw new InvalidOperationException("No " + typeof(T).Name + " named '" + name + "' is shown.");
            });
        }

        public static IList<T> FindAll<T>() where T : class { return Run(() => Tree().OfType<T>().Distinct().ToList()); }

        private static IEnumerable<DependencyObject> Tree()
        {
            var roots = new List<DependencyObject>();
            if (Window.Current.Content != null) roots.Add(Window.Current.Content);
            roots.AddRange(Window.Current.Dialogs);
            return roots.SelectMany(Shown);
        }

        // What the user sees: no collapsed element, nor the content of a closed popup.
        private static IEnumerable<DependencyObject> Shown(DependencyObject d)
        {
            if ((d as UIElement)?.Visibility == Visibility.Collapsed) yield break;
            yield return d;
            if ((d as Popup)?.IsOpen == false) yield break;
            foreach (var c in d.LogicalChildren().ToList())
                if (c != null) foreach (var x in Shown(c)) yield return x;
        }

        // Button, AppBarButton, ToggleButton, AppBarToggleButton or MenuFlyoutItem: raises Click, runs its
        // Command, then Tapped bubbles up; a disabled control does nothing.
        public static void Click(FrameworkElement element)
        {
            Run(() =>
            {
                var control = element as Control;
                if (control != null && !control.IsEnabled) return;
                if (element is ButtonBase) ((ButtonBase)element).OnClick();
                else if (element is MenuFlyoutItem) ((MenuFlyoutItem)element).OnClick();
                else throw new ArgumentException(element.GetType().Name + " cannot be clicked.");
                Bubble(element);
            });
        }

        public static void Tap(UIElement element) { Run(() => Bubble(element)); }

        // The Tapped event as the phone raises it: on the element, then up its ancestors until handled.
        private static void Bubble(DependencyObject element)
        {
            var e = new TappedRoutedEventArgs { OriginalSource = element };
            for (DependencyObject d = element; d != null && !e.Handled; d = d.LogicalParent) (d as UIElement)?.RaiseTapped(e);
        }

        public static void Hold(UIElement element)
        {
            Run(() =>
            {
                var e = new HoldingRoutedEventArgs { OriginalSource = element };
                for (DependencyObject d = element; d != null && !e.Handled; d = d.LogicalParent) (d as UIElement)?.RaiseHolding(e);
            });
        }

        public static void Toggle(ToggleSwitch toggle, bool on) { Run(() => toggle.IsOn = on); }

        // Single selection: selects the item; multiple selection: adds it to (or removes it from) SelectedItems.
        // In a list the item is tapped, so Tapped bubbles from its container.
        public static void Select(Selector selector, object item)
        {
            Run(() =>
            {
                var list = selector as ListViewBase;
                if (list != null && list.SelectionMode == ListViewSelectionMode.Multiple)
                {
                    if (list.SelectedItems.Contains(item)) list.SelectedItems.Remove(item); else list.SelectedItems.Add(item);
                }
                else selector.SelectedItem = item;
                if (list != null) Bubble(list.ContainerFromItem(item) ?? list);
            });
        }

        public static void ClickItem(ListViewBase list, object item)
        {
            Run(() =>
            {
                if (!list.Items.Contains(item)) throw new ArgumentException("The list does not show that item.");
                if (list.IsItemClickEnabled) list.RaiseItemClick(item);
                else if (list.SelectionMode != ListViewSelectionMode.None) list.SelectedItem = item;
                Bubble(list.ContainerFromItem(item) ?? list);
            });
        }

        // Focuses the box, sets its text and raises KeyUp; a trailing "\n" is the Enter key.
        public static void Type(TextBox box, string text)
        {
            Run(() =>
            {
                bool enter = text.EndsWith("\n");
                box.RaiseFocus(true);
                box.Text = enter ? text.Substring(0, text.Length - 1) : text;
                box.RaiseKeyUp(new KeyRoutedEventArgs { OriginalSource = box, Key = enter ? Windows.System.VirtualKey.Enter : default(Windows.System.VirtualKey) });
            });
        }

        public static void Answer(string label) { Run(() => Screen.Answer(label)); }

        public static void Exit()
        {
            if (ui == null) return;
            ui.Exit();
            thread.Join(TimeSpan.FromSeconds(10));
            ui = null;
            thread = null;
            UiThread.End();
            Window.Current = new Window();
            Application.Reset();
            HardwareButtons.Reset();
        }
    }
}
