using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace ColorWheel.Controls
{
    /// <summary>
    /// A Color becomes a SolidColorBrush; a Brush passes through.
    /// </summary>
    public class ColorToBrush : IValueConverter
    {
        /// <summary>
        /// A Color is wrapped in a new SolidColorBrush on every call.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Color)
                return new SolidColorBrush((Color)value);
            // Anything that is neither a Color nor a Brush converts to null.
            return value as Brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only.
            throw new NotSupportedException();
        }
    }
}
