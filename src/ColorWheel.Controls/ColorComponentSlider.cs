using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ColorWheel.Controls
{
    /// <summary>
    /// A slider whose bar shows the colours that its values stand for.
    /// </summary>
    public class ColorComponentSlider : Slider
    {
        const int IMAGE_STEPS = 36;

        // Gives the bar's colour at a slider value, for UpdateImage.
        Func<double, Color> m_barColor = null;

        /// <summary>
        /// Paints the bar as a gradient from one colour at the left to the other at the right.
        /// </summary>
        public void UpdateBarColor(Color from, Color to)
        {
            Background = new LinearGradientBrush(from, to, 0.0);
        }

        public void UpdateBarColor(Func<double, Color> barColor)
        {
            m_barColor = barColor;
        }

        /// <summary>
        /// Paints the bar from the function given to UpdateBarColor, over Minimum..Maximum.
        /// </summary>
        public void UpdateImage()
        {
            LinearGradientBrush brush = new LinearGradientBrush()
            {
                StartPoint = new Point(0, 0.5),
                EndPoint = new Point(1, 0.5),
            };
            for (int i = 0; i <= IMAGE_STEPS; i++)
            {
                double offset = (double)i / IMAGE_STEPS;
                brush.GradientStops.Add(new GradientStop(m_barColor(MathEx.Lerp(Minimum, Maximum, offset)), offset));
            }
            Background = brush;
        }
    }
}
