using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace ColorWheel.Controls
{
    /// <summary>
    /// Colours laid around a wheel by a schema. The schema gives hue directions around BaseAngle,
    /// in wheel degrees; colour i takes direction i mod n and keeps its own saturation,
    /// brightness and alpha.
    /// </summary>
    public class Palette
    {
        private ColorWheelBase m_wheel;
        private double m_baseAngle;
        // The spread of the analogous, split-complementary, tetrad and compound schemas.
        private double m_angle = 30.0;

        public Palette()
        {
            Colors = new List<PaletteColor>();
        }

        public List<PaletteColor> Colors { get; private set; }

        public PaletteSchemaType Schema { get; set; }

        /// <summary>
        /// A new wheel keeps the first colour where it is and re-places the others around it.
        /// </summary>
        public ColorWheelBase Wheel
        {
            get { return m_wheel; }
            set
            {
                m_wheel = value;
                if (m_wheel != null && Colors.Count > 0)
                    BaseAngle = m_wheel.GetAngle(Colors[0].Color);
            }
        }

        /// <summary>
        /// Setting it re-places the colours by the schema, even to the same value.
        /// </summary>
        public double BaseAngle
        {
            get { return m_baseAngle; }
            set
            {
                m_baseAngle = value;
                if (m_wheel == null || Schema == PaletteSchemaType.Custom)
                    return;

                double[] directions = GetDirections();
                for (int i = 0; i < Colors.Count; i++)
                {
                    double hue = m_wheel.GetHue(m_baseAngle + directions[i % directions.Length]);
                    Colors[i].Color = Colors[i].Color.Alter(hue: hue);
                }
            }
        }

        private double[] GetDirections()
        {
            double a = m_angle;
            switch (Schema)
            {
                case PaletteSchemaType.Analogous:
                    return new[] { 0.0, a, -a };
                case PaletteSchemaType.Complementary:
                    return new[] { 0.0, 180.0 };
                case PaletteSchemaType.SplitComplementary:
                    return new[] { 0.0, 180.0 - a, 180.0 + a };
                case PaletteSchemaType.Triad:
                    return new[] { 0.0, 120.0, 240.0 };
                case PaletteSchemaType.Tetrad:
                    return new[] { 0.0, 2 * a, 180.0, 180.0 + 2 * a };
                case PaletteSchemaType.Square:
                    return new[] { 0.0, 90.0, 180.0, 270.0 };
                case PaletteSchemaType.Compound:
                    return new[] { 0.0, a, 180.0 - a, 180.0 + a };
                default:
                    return new[] { 0.0 };
            }
        }

        /// <summary>
        /// A Custom palette of the given colours and names, in that order. The wheel may be null
        /// until a control gives the palette one.
        /// </summary>
        public static Palette CreateCustom(ColorWheelBase wheel, Color[] colors, string[] names)
        {
            var palette = new Palette() { Schema = PaletteSchemaType.Custom };
            for (int i = 0; i < colors.Length; i++)
            {
                palette.Colors.Add(new PaletteColor() { Name = names[i], Color = colors[i].ToAHSB() });
            }
            palette.Wheel = wheel;
            return palette;
        }

        /// <summary>
        /// count colours around baseColor's angle, laid out by the schema, with saturation and
        /// brightness running evenly from the first value of each range to the second. The new
        /// palette becomes the wheel's.
        /// </summary>
        public static Palette Generate(ColorWheelBase wheel, Color baseColor, PaletteSchemaType schema, int count,
                                       double saturationFrom, double saturationTo,
                                       double brightnessFrom, double brightnessTo, double angle)
        {
            var palette = new Palette() { Schema = schema, m_angle = angle };
            AHSB hsb = baseColor.ToAHSB();
            for (int i = 0; i < count; i++)
            {
                double amount = count > 1 ? (double)i / (count - 1) : 0.0;
                hsb.Saturation = MathEx.Lerp(saturationFrom, saturationTo, amount);
                hsb.Brightness = MathEx.Lerp(brightnessFrom, brightnessTo, amount);
                palette.Colors.Add(new PaletteColor() { Name = "Color " + (i + 1), Color = hsb });
            }
            wheel.Palette = palette;
            palette.Wheel = wheel;
            return palette;
        }
    }
}
