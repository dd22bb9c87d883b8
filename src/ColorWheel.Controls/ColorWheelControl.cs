using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace ColorWheel.Controls
{
    /// <summary>
    /// A colour wheel with a pointer for each colour of its wheel's palette. Angles run clockwise
    /// from the top; saturation grows from 0 at the centre to 1 at the rim.
    /// </summary>
    public class ColorWheelControl : UserControl
    {
        const double POINTER_SIZE = 16;

        Image m_image = new Image() { Stretch = Stretch.None };
        Canvas m_canvas = new Canvas();
        Ellipse[] m_pointers = null;
        ColorWheelBase m_wheel = new RGBColorWheel();
        WheelType m_wheelType = WheelType.RGB;

        /// <summary>
        /// A pointer was pressed; the argument is its colour's index.
        /// </summary>
        public event EventHandler<int> ColorSelected;

        /// <summary>
        /// A drag turned the palette's BaseAngle, so every colour moved.
        /// </summary>
        public event EventHandler PaletteUpdated;

        /// <summary>
        /// A drag changed one colour.
        /// </summary>
        public event EventHandler ColorsUpdated;

        public ColorWheelControl()
        {
            MinWidth = 200;
            MinHeight = 200;

            Grid grid = new Grid();
            grid.Children.Add(m_image);
            grid.Children.Add(m_canvas);
            Content = grid;

            // Raised at the first layout too, so this also draws the wheel when it is loaded.
            SizeChanged += (s, e) => Redraw();
        }

        public ColorWheelBase Wheel
        {
            get { return m_wheel; }
        }

        /// <summary>
        /// While set, a drag also sets the colour's saturation from its distance to the centre.
        /// </summary>
        public bool Saturation { get; set; }

        /// <summary>
        /// Setting it puts a new wheel of that type in place and moves the palette onto it.
        /// </summary>
        public WheelType WheelType
        {
            get { return m_wheelType; }
            set
            {
                m_wheelType = value;
                Palette palette = m_wheel.Palette;
                switch (value)
                {
                    case WheelType.RYB:
                        m_wheel = new RYBColorWheel();
                        break;
                    case WheelType.RYGB:
                        m_wheel = new RYGBColorWheel();
                        break;
                    default:
                        m_wheel = new RGBColorWheel();
                        break;
                }
                m_wheel.Palette = palette;
                if (palette != null)
                    palette.Wheel = m_wheel;
            }
        }

        double Radius
        {
            get { return Math.Min(ActualWidth, ActualHeight) / 2.0; }
        }

        double GetDistance(Point p)
        {
            double dx = p.X - ActualWidth / 2.0;
            double dy = p.Y - ActualHeight / 2.0;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        double GetAngle(Point p)
        {
            double angle = Math.Atan2(p.X - ActualWidth / 2.0, ActualHeight / 2.0 - p.Y) * 180.0 / Math.PI;
            return ColorWheelBase.Wrap(angle);
        }

        public void Redraw()
        {
            int width = (int)ActualWidth;
            int height = (int)ActualHeight;
            if (width > 0 && height > 0)
            {
                double radius = Radius;
                int[] pixels = new int[width * height];
                for (int h = 0; h < height; h++)
                {
                    for (int w = 0; w < width; w++)
                    {
                        // Pixels outside the circle stay transparent.
                        Point p = new Point(w, h);
                        double distance = GetDistance(p);
                        if (distance <= radius)
                        {
                            AHSB a = new AHSB() { Alpha = 1.0, HueDegree = m_wheel.GetHue(GetAngle(p)), Saturation = distance / radius, Brightness = 1.0 };
                            pixels[h * width + w] = (int)a.ToColor().ToLong();
                        }
                    }
                }
                WriteableBitmap bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgra32, null);
                bitmap.WritePixels(new Int32Rect(0, 0, width, height), pixels, width * 4, 0);
                m_image.Source = bitmap;
            }
            RedrawColorPointers();
        }

        public void RedrawColorPointers()
        {
            Palette palette = m_wheel.Palette;
            if (palette == null)
                return;

            // The pointers are rebuilt only when the number of colours changes, which keeps their
            // drag handlers alive.
            if (m_pointers == null || m_pointers.Length != palette.Colors.Count)
            {
                m_canvas.Children.Clear();
                m_pointers = new Ellipse[palette.Colors.Count];
                for (int i = 0; i < m_pointers.Length; i++)
                {
                    m_pointers[i] = new Ellipse()
                    {
                        Width = POINTER_SIZE,
                        Height = POINTER_SIZE,
                        StrokeThickness = i == 0 ? 2 : 1,
                        Stroke = Colors.Black.ToBrush(),
                        Tag = i,
                        Cursor = Cursors.Hand,
                    };
                    m_canvas.Children.Add(m_pointers[i]);
                    SetPointEvents(m_pointers[i]);
                }
            }

            for (int i = 0; i < m_pointers.Length; i++)
            {
                AHSB c = palette.Colors[i].Color;
                double angle = MathEx.ToRadians(m_wheel.GetAngle(c));
                double r = Radius * c.Saturation;

                m_pointers[i].Fill = palette.Colors[i].RgbColor.ToBrush();
                m_pointers[i].SetValue(Canvas.LeftProperty, ActualWidth / 2.0 + r * Math.Sin(angle) - POINTER_SIZE / 2);
                m_pointers[i].SetValue(Canvas.TopProperty, ActualHeight / 2.0 - r * Math.Cos(angle) - POINTER_SIZE / 2);
            }
        }

        void SetPointEvents(Ellipse e)
        {
            bool drag = false;

            e.MouseLeftButtonDown += (s, ev) =>
                {
                    drag = true;
                    if (ColorSelected != null)
                        ColorSelected(this, (int)e.Tag);
                    e.CaptureMouse();
                };

            e.MouseLeftButtonUp += (s, ev) =>
                {
                    drag = false;
                    e.ReleaseMouseCapture();
                };

            e.MouseMove += (s, ev) =>
                {
                    if (drag)
                    {
                        Palette palette = m_wheel.Palette;
                        PaletteColor color = palette.Colors[(int)e.Tag];
                        Point p = ev.GetPosition(m_canvas);
                        double angle = GetAngle(p);
                        bool custom = palette.Schema == PaletteSchemaType.Custom;

                        // Under Custom only the dragged colour moves; under a schema the whole
                        // palette turns with it.
                        if (custom)
                            color.Color = color.Color.Alter(hue: m_wheel.GetHue(angle));
                        else
                            palette.BaseAngle += angle - m_wheel.GetAngle(color.Color);

                        if (Saturation)
                            color.Color = color.Color.Alter(s: Math.Min(1.0, GetDistance(p) / Radius));

                        RedrawColorPointers();

                        EventHandler updated = custom ? ColorsUpdated : PaletteUpdated;
                        if (updated != null)
                            updated(this, EventArgs.Empty);
                    }
                };
        }
    }
}
