using System;

namespace ColorWheel.Controls
{
    /// <summary>
    /// A colour as alpha, hue, saturation and brightness. Alpha, Saturation and Brightness run
    /// from 0 to 1, HueDegree from 0 to 360.
    /// </summary>
    public struct AHSB
    {
        public double Alpha { get; set; }
        public double HueDegree { get; set; }
        public double Saturation { get; set; }
        public double Brightness { get; set; }

        public int Saturation255
        {
            get { return (int)Math.Round(Saturation * 255.0); }
        }

        public int Brightness255
        {
            get { return (int)Math.Round(Brightness * 255.0); }
        }

        /// <summary>
        /// Wraps the hue into 0..360 and clamps the other values to 0..1, e.g. after a value was
        /// taken from a mouse position outside the map.
        /// </summary>
        public void Fix()
        {
            HueDegree = ColorWheelBase.Wrap(HueDegree);
            Alpha = Clamp(Alpha);
            Saturation = Clamp(Saturation);
            Brightness = Clamp(Brightness);
        }

        private static double Clamp(double value)
        {
            return Math.Max(0.0, Math.Min(1.0, value));
        }
    }
}
