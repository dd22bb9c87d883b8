using System.Windows.Media;

namespace ColorWheel.Controls
{
    public class PaletteColor
    {
        public string Name { get; set; }

        public AHSB Color { get; set; }

        public Color RgbColor
        {
            // Converted on every read, so it follows later changes to Color.
            get { return Color.ToColor(); }
        }
    }
}
