using System;
using System.Windows.Media;

namespace ColorWheel.Controls
{
    /// <summary>
    /// A colour wheel lays the hues around the circle. Each wheel gives the wheel angles at which
    /// some hues stand, from 0 to 360; between two of them the hue changes linearly.
    /// </summary>
    public abstract class ColorWheelBase
    {
        private readonly double[] m_angles;
        private readonly double[] m_hues;

        protected ColorWheelBase(double[] angles, double[] hues)
        {
            m_angles = angles;
            m_hues = hues;
        }

        public Palette Palette { get; set; }

        /// <summary>
        /// The full-saturation, full-brightness colour at a wheel angle.
        /// </summary>
        public Color GetColor(double angle)
        {
            var hsb = new AHSB() { Alpha = 1.0, HueDegree = GetHue(angle), Saturation = 1.0, Brightness = 1.0 };
            return hsb.ToColor();
        }

        /// <summary>
        /// The wheel angle of a colour's hue.
        /// </summary>
        public double GetAngle(AHSB color)
        {
            return Map(color.HueDegree, m_hues, m_angles);
        }

        internal double GetHue(double angle)
        {
            return Map(angle, m_angles, m_hues);
        }

        internal static double Wrap(double angle)
        {
            angle %= 360.0;
            return angle < 0 ? angle + 360.0 : angle;
        }

        private static double Map(double value, double[] from, double[] to)
        {
            value = Wrap(value);
            int i = 1;
            while (i < from.Length - 1 && value > from[i])
                i++;
            return MathEx.Lerp(value, to[i - 1], to[i], from[i - 1], from[i]);
        }
    }
}
