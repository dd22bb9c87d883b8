/*
 * Builds a five-colour named palette, hands it to a palette editor window and exposes each entry
 * as a brush that the page binds to through its own DataContext. Confirming the editor with OK
 * re-binds the page so every brush is read again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ColorWheel.Controls.Wizard
{
    public partial class MainPage : UserControl
    {
        public MainPage()
        {
            InitializeComponent();

            var colors = new Color[]
                {
                    Colors.Blue,
                    Colors.White,
                    Colors.Yellow,
                    Colors.Cyan,
                    Colors.Red,
                };

            // Names pair with the colours by position, so Background is Blue and Warning is Red;
            // the brush properties below rely on this order.
            palette = Palette.CreateCustom(null, colors, new[] { "Background", "Foreground", "Title", "Link", "Warning", });

            this.DataContext = this;

            cpw.Palette = palette;
            cpw.OnOK += CpwOnOK;
            // The editor opens as soon as the page has loaded.
            Loaded += (s, e) => cpw.Show();
        }

        private readonly ColorPaletteWindow cpw = new ColorPaletteWindow();

        private Palette palette;

        public Brush PageForegroundWarning
        {
            // Index 4 is the fifth entry, named Warning in the constructor.
            get { return palette.Colors[4].Color.ToColor().ToBrush(); }
        }

        public Brush PageForegroundLink
        {
            get { return palette.Colors[3].Color.ToColor().ToBrush(); }
        }

        public Brush PageForegroundTitle
        {
            get { return palette.Colors[2].Color.ToColor().ToBrush(); }
        }

        public Brush PageForeground
        {
            get { return palette.Colors[1].Color.ToColor().ToBrush(); }
        }

        public Brush PageBackground
        {
            get { return palette.Colors[0].Color.ToColor().ToBrush(); }
        }

        private void Button_Click(Object sender, RoutedEventArgs e)
        {
            cpw.Show();
        }

        private void CpwOnOK(Object sender, EventArgs e)
        {
            // Clearing and restoring DataContext makes every binding re-read the brush properties,
            // which raise no change notification.
            DataContext = null;
            DataContext = this;
        }

        private void ShowPaletteWindow(Object s, RoutedEventArgs e) => cpw.Show();
    }
}
