using System;
using System.Windows.Media;

namespace ColorWheel.Controls
{
    /// <summary>
    /// The W3C's measures of how readable one colour is against another.
    /// </summary>
    public static class ColorExt
    {
        public static double GetW3CBrightness(this Color c)
        {
            return (299.0 * c.R + 587.0 * c.G + 114.0 * c.B) / 1000.0;
        }

        public static double GetW3CColorDifference(this Color c1, Color c2)
        {
            return Math.Abs(c1.R - c2.R) + Math.Abs(c1.G - c2.G) + Math.Abs(c1.B - c2.B);
        }

        /// <summary>
        /// The lighter colour's relative luminance over the darker's, each plus 0.05: from 1 to 21.
        /// </summary>
        public static double GetW3CLuminosityContrastRatio(this Color c1, Color c2)
        {
            double l1 = GetRelativeLuminance(c1);
            double l2 = GetRelativeLuminance(c2);
            return (Math.Max(l1, l2) + 0.05) / (Math.Min(l1, l2) + 0.05);
        }

        private static double GetRelativeLuminance(Color c)
        {
            return 0.2126 * ToLinear(c.R) + 0.7152 * ToLinear(c.G) + 0.0722 * ToLinear(c.B);
        }

        private static double ToLinear(byte channel)
        {
            double c = channel / 255.0;
            return c <= 0.03928 ? c / 12.92 : Math.Pow((c + 0.055) / 1.055, 2.4);
        }
    }
}
