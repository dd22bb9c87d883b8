using System;
using System.Windows.Media;

namespace ColorWheel.Controls
{
    public static class ColorEx
    {
        /// <summary>
        /// Equal channels give delta 0, so grey gets hue 0 and saturation 0. Black also gets
        /// saturation 0 through the max check. E.g. 255,0,0 gives hue 0, saturation 1, brightness
        /// 1.
        /// </summary>
        public static AHSB ToAHSB(this Color c)
        {
            double max = Math.Max(c.R, Math.Max(c.G, c.B));
            double min = Math.Min(c.R, Math.Min(c.G, c.B));
            double delta = max - min;

            double hue = 0.0;
            if (delta > 0)
            {
                // This branch can give a negative hue, e.g. R=255,G=0,B=51 gives -12, so the
                // result goes through Wrap.
                if (max == c.R)
                    hue = 60.0 * ((c.G - c.B) / delta);
                else if (max == c.G)
                    hue = 60.0 * ((c.B - c.R) / delta + 2.0);
                else
                    hue = 60.0 * ((c.R - c.G) / delta + 4.0);
            }

            return new AHSB()
            {
                Alpha = c.A / 255.0,
                HueDegree = ColorWheelBase.Wrap(hue),
                Saturation = max > 0 ? delta / max : 0.0,
                Brightness = max / 255.0,
            };
        }

        public static Color ToColor(this AHSB hsb)
        {
            // The hue picks one of six sectors; within it one channel is at the maximum, one at
            // the minimum and one in between.
            double hue = ColorWheelBase.Wrap(hsb.HueDegree) / 60.0;
            // The % 6 sends a wrapped hue of exactly 360 (6.0 here) back to sector 0.
            int sector = (int)hue % 6;
            double f = hue - Math.Floor(hue);
            double v = hsb.Brightness;
            double p = v * (1.0 - hsb.Saturation);
            double q = v * (1.0 - hsb.Saturation * f);
            double t = v * (1.0 - hsb.Saturation * (1.0 - f));

            double r, g, b;
            switch (sector)
            {
                case 0: r = v; g = t; b = p; break;
                case 1: r = q; g = v; b = p; break;
                case 2: r = p; g = v; b = t; break;
                case 3: r = p; g = q; b = v; break;
                case 4: r = t; g = p; b = v; break;
                default: r = v; g = p; b = q; break;
            }

            return Color.FromArgb(ToByte(hsb.Alpha), ToByte(r), ToByte(g), ToByte(b));
        }

        /// <summary>
        /// Expects 0..1, since the cast to byte does not clamp.
        /// </summary>
        private static byte ToByte(double value)
        {
            return (byte)Math.Round(value * 255.0);
        }
    }
}
