// Stand-in for WinRTXamlToolkit's control extensions (only those the app calls): an items control's
// ScrollViewer, an animated horizontal scroll and custom fades. Headless: the end value is set at once.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;

namespace WinRTXamlToolkit.Controls.Extensions
{
    public static class ItemsControlExtensions
    {
        // The stand-in's items controls have no template, so their ScrollViewer is the nearest
        // one around them, else the first one inside them.
        public static ScrollViewer GetScrollViewer(this ItemsControl itemsControl)
        {
            for (DependencyObject o = VisualTreeHelper.GetParent(itemsControl); o != null; o = VisualTreeHelper.GetParent(o))
                if (o is ScrollViewer) return (ScrollViewer)o;
            var queue = new Queue<DependencyObject>();
            queue.Enqueue(itemsControl);
            while (queue.Count > 0)
            {
                var o = queue.Dequeue();
                if (o is ScrollViewer) return (ScrollViewer)o;
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(o); i++) queue.Enqueue(VisualTreeHelper.GetChild(o, i));
            }
            return null;
        }
    }

    public static class ScrollViewerExtensions
    {
        public static Task ScrollToHorizontalOffsetWithAnimation(this ScrollViewer scrollViewer, double offset, TimeSpan duration, EasingFunctionBase easingFunction = null)
        {
            scrollViewer.ScrollToHorizontalOffset(offset);
            return Task.CompletedTask;
        }
    }

    public static class UIElementAnimationExtensions
    {
        public static Task FadeInCustom(this UIElement element, TimeSpan? duration = null, EasingFunctionBase easingFunction = null, double targetOpacity = 1)
        {
            element.Visibility = Visibility.Visible;
            element.Opacity = targetOpacity;
            return Task.CompletedTask;
        }

        public static Task FadeOutCustom(this UIElement element, TimeSpan? duration = null, EasingFunctionBase easingFunction = null)
        {
            element.Opacity = 0;
            element.Visibility = Visibility.Collapsed;
            return Task.CompletedTask;
        }
    }
}
