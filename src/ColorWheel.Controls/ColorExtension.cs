/*
 * Extension helpers for colors and brushes: channel overrides, hue swapping through a color wheel,
 * packing a color to and from a 32-bit ARGB long, inversion, darkening, lightening and brush
 * copying. Color is a value type, so each Color method works on its own copy and returns the
 * result; the caller's variable is never changed in place.
 */
using System;
using System.Windows.Media;

// Lot of help from here
// http://stackoverflow.com/questions/1824446/how-do-i-lighten-or-darken-a-color

namespace ColorWheel.Controls
{
    public static class ColorExtension
    {
        /// <summary>
        /// Only the non-null arguments replace channels, so Alter(b: 0) keeps R, G and A and zeroes
        /// blue.
        /// </summary>
        public static Color Alter(this Color c, byte? r = null, byte? g = null, byte? b = null, byte? a = null)
        {
            if (r != null)
                c.R = r.Value;
            if (g != null)
                c.G = g.Value;
            if (b != null)
                c.B = b.Value;
            if (a != null)
                c.A = a.Value;
            return c;
        }

        /// <summary>
        /// The hue comes from the wheel's color at the given hue, while saturation, brightness and
        /// alpha are kept from c, so only the hue moves.
        /// </summary>
        public static Color AlterHue(this Color c, ColorWheelBase wheel, double hue)
        {
            var hsb = ColorEx.ToAHSB(c);
            var hsb2 = ColorEx.ToAHSB(wheel.GetColor(hue));
            hsb2.Saturation = hsb.Saturation;
            hsb2.Brightness = hsb.Brightness;
            hsb2.Alpha = hsb.Alpha;
            return ColorEx.ToColor(hsb2);
        }

        /// <summary>
        /// Only the non-null arguments replace components; alpha cannot be set through this
        /// overload.
        /// </summary>
        public static AHSB Alter(this AHSB hsb, double? hue = null, double? s = null, double? br = null)
        {
            if (hue != null)
                hsb.HueDegree = hue.Value;
            if (s != null)
                hsb.Saturation = s.Value;
            if (br != null)
                hsb.Brightness = br.Value;
            return hsb;
        }

        /// <summary>
        /// Packs as AARRGGBB; for example A=255, R=0x12, G=0x34, B=0x56 gives 0xFF123456.
        /// </summary>
        public static long ToLong(this Color c)
        {
            long l = (c.R << 16 | c.G << 8 | c.B | c.A << 24);
            // The shifts are done in int, so an alpha of 128 or more makes the value negative and
            // it sign-extends when widened to long; the mask keeps only the low 32 bits.
            l = l & (0xFFFFFFFFL);
            return l;
        }

        /// <summary>
        /// Reverses ToLong; any bits above the lowest 32 are dropped by the masks.
        /// </summary>
        public static Color ToColor(this long color)
        {
            Color outColor = new Color()
            {
                A = (byte)((color >> 24) & 0xFF),
                R = (byte)((color >> 16) & 0xFF),
                G = (byte)((color >> 8) & 0xFF),
                B = (byte)(color & 0xFF),
            };
            return outColor;
        }

        /// <summary>
        /// Alpha is kept and each channel is mirrored, so R=10 becomes 245.
        /// </summary>
        public static Color Invert(this Color c)
        {
            Color a = new Color()
            {
                A = c.A,
                R = (byte)(255 - c.R),
                G = (byte)(255 - c.G),
                B = (byte)(255 - c.B),
            };
            return a;
        }


        /// <summary>
        /// A negative coefficient is handed to Lighter, and the rest is clamped to 0..1. Each
        /// channel is scaled by (1 - coff) and truncated, so R=200 with the default 0.22 gives 156.
        /// </summary>
        public static Color Darker(this Color c, double coff = .22)
        {
            if (coff < 0)
                return Lighter(c, -coff);

            coff = Math.Min(1.0, coff);
            coff = Math.Max(0, coff);
            Color a = new Color()
            {
                A = c.A,
                B = (byte)(c.B * (1.0 - coff)),
                R = (byte)(c.R * (1.0 - coff)),
                G = (byte)(c.G * (1.0 - coff))
            };
            return a;
        }

        /// <summary>
        /// Each channel's headroom to 255 is scaled by coff, and the three lifts are averaged into
        /// one lift that is added to every channel. For (100,200,250) at 0.22 the lifts are 34, 12
        /// and 1, so the lift is 15 and the result is (115,215,255), with blue clamped.
        /// </summary>
        public static Color Lighter(this Color c, double coff = .22)
        {
            if (coff < 0)
                return Darker(c, -coff);

            coff = Math.Min(1.0, coff);
            coff = Math.Max(0, coff);
            byte blueLift = (byte)((255 - c.B) * coff);
            byte greenLift = (byte)((255 - c.G) * coff);
            byte redLift = (byte)((255 - c.R) * coff);
            byte lift = (byte)((blueLift + greenLift + redLift) / 3.0);

            c.R = (byte)Math.Min(255, c.R + lift);
            c.G = (byte)Math.Min(255, c.G + lift);
            c.B = (byte)Math.Min(255, c.B + lift);

            return c;
        }

        /// <summary>
        /// Only SolidColorBrush and LinearGradientBrush are copied; any other brush type throws
        /// NotImplementedException. A gradient copy carries its start point, end point and stops,
        /// but not its other brush properties.
        /// </summary>
        public static Brush Clone(this Brush val)
        {
            if (val as SolidColorBrush != null)
            {
                return new SolidColorBrush((val as SolidColorBrush).Color);
            }
            else if (val as LinearGradientBrush != null)
            {
                LinearGradientBrush lgb = (val as LinearGradientBrush);
                LinearGradientBrush bck = new LinearGradientBrush()
                {
                    StartPoint = lgb.StartPoint,
                    EndPoint = lgb.EndPoint,
                };
                foreach (var a in lgb.GradientStops)
                {
                    bck.GradientStops.Add(new GradientStop() { Color = a.Color, Offset = a.Offset });
                }
                return bck;
            }
            throw new NotImplementedException();
        }

        public static Brush ToBrush(this Color c)
        {
            return new SolidColorBrush(c);
        }
    }
}
