using System.Collections.Generic;
using System.Windows.Media;

namespace ColorWheel.Controls
{
    /// <summary>
    /// A theme colour registered by name in ColorManager.
    /// </summary>
    public class TemplateColor
    {
        public string Name { get; set; }

        public Color? Color { get; set; }

        /// <summary>
        /// The colour, or null when it has none.
        /// </summary>
        public Color? GetColor(Dictionary<string, TemplateColor> colors)
        {
            return Color;
        }
    }
}
