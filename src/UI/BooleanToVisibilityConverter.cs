using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;

namespace Seven.UI
{
    /// <summary>
    /// Shows an element while the bound flag is true and collapses it otherwise.
    /// </summary>
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            return (value as bool?) == true ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotSupportedException();
        }
    }
}
