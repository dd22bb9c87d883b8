/*
 * A WPF control for editing a colour palette shown on a colour wheel. It has a strip of swatches,
 * a brightness/saturation map with draggable markers, sliders and text boxes for RGB, hue,
 * saturation, brightness and alpha, and a three-colour comparison panel. Wheel events and user
 * input go through SelectedColorIndex or SelectedColor, which change the shared m_selected entry
 * and call InvalidateColors to redraw the swatches, sliders and markers. The m_changing flag makes
 * the SelectedColor setter ignore writes while the control is pushing values back into its own
 * sliders. RefreshAll runs on Loaded and again on each resize of the swatch grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;

namespace ColorWheel.Controls.Wizard
{
    public partial class ColorPaletteControl : UserControl
    {
        /// <summary>
        /// Swatch borders, one per palette colour, rebuilt by ShowPaletteColors when the colour
        /// count changes; null until the grid has a nonzero width.
        /// </summary>
        Border[] m_samples = null;
        /// <summary>
        /// Markers on the brightness/saturation map, indexed like the palette colours; each
        /// marker's Tag holds its index.
        /// </summary>
        Ellipse[] m_samplesb = null;
        /// <summary>
        /// Name labels under the swatches; SelectColorById compares their Tags with the selected
        /// index to bold one of them.
        /// </summary>
        TextBlock[] m_names = null;
        /// <summary>
        /// Outline over the selected column; reset to null whenever the grid's children are cleared
        /// so SelectColorById adds a fresh one.
        /// </summary>
        Border m_selector = null;

        const int DEF_COLOR_NUMBER = 10;
        PaletteColor m_selected = new PaletteColor();
        /// <summary>
        /// -1 means nothing is selected yet; because the setter acts only on a change, the first
        /// RefreshAll's assignment of 0 takes effect.
        /// </summary>
        int m_selectedIndex = -1;
        /// <summary>
        /// While true, the SelectedColor setter does nothing, so slider ValueChanged events raised
        /// by the control's own updates don't feed back into the colour.
        /// </summary>
        bool m_changing = false;
        WriteableBitmap m_brisatBitmap = null;
        /// <summary>
        /// The hue slider image is redrawn only while this is set; it starts true and is set again
        /// when the wheel type changes.
        /// </summary>
        bool m_updatePaletteSlider = true;
        /// <summary>
        /// Set by SetupSliders so its handlers are attached once even though RefreshAll repeats.
        /// </summary>
        bool m_slidersSetUp = false;

        public event EventHandler OnOK;

        public event EventHandler OnCancel;

        public ColorPaletteControl()
        {
            this.InitializeComponent();

            wheel.Loaded += new RoutedEventHandler(OnWheelLoaded);

            wheel.PaletteUpdated += (s, e) =>
                {
                    m_changing = true;
                    // Passes false for updatePointers so the wheel's own event doesn't make this
                    // control call wheel.RedrawColorPointers back.
                    InvalidateColors(true, true, false);
                    m_changing = false;
                };

            wheel.ColorSelected += (s, id) =>
                {
                    SelectedColorIndex = id;
                };

            wheel.ColorsUpdated += (s, e) =>
                {
                    m_changing = true;
                    InvalidateColors(true, true, false);
                    m_changing = false;
                };

            brisat.Loaded += (s, e) => DisplayBrightnessSaturationMap();
            this.Loaded += (s, e) => RefreshAll();
        }

        private void DisplayBrightnessSaturationMap()
        {
            // Saturation runs from 0 at the left edge to nearly 1 at the right, and brightness
            // from 1 at the top to near 0 at the bottom, matching the marker positions in
            // RedrawColorPointers.
            int width = (int)brisat.Width;
            int height = (int)brisat.Height;
            m_brisatBitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgra32, null);
            int[] pixels = new int[width * height];

            for (int w = 0; w < width; w++)
            {
                // Splits the map into 6-pixel cells; the cell's column and row parity pick one of
                // four base hues in a checkerboard.
                int ws = w / 6;
                for (int h = 0; h < height; h++)
                {
                    int hs = h / 6;
                    Color cl = Colors.Red;
                    // Even/even gives red, even column/odd row blue, odd/odd green, and odd
                    // column/even row yellow; e.g. pixel (7, 13) lies in cell (1, 2), so it is
                    // yellow.
                    if (ws % 2 == 0 && hs % 2 == 0)
                        cl = Colors.Red;
                    else
                        if (ws % 2 == 0 && hs % 2 == 1)
                            cl = Colors.Blue;
                        else
                            if (ws % 2 == 1 && hs % 2 == 1)
                                cl = Colors.Green;
                            else
                                cl = Colors.Yellow;
                    AHSB a = cl.ToAHSB();
                    a.Saturation = (double)w / width;
                    a.Brightness = 1.0 - (double)h / height;
                    // The pixels are row-major, with one int per pixel.
                    pixels[h * width + w] = ConvertToARGB32(a.ToColor());
                }
            }
            // The stride is width * 4 because Bgra32 uses four bytes per pixel.
            m_brisatBitmap.WritePixels(new Int32Rect(0, 0, width, height), pixels, width * 4, 0);
            brisat.Source = m_brisatBitmap;
        }
        /// <summary>
        /// Packs the colour as 0xAARRGGBB; e.g. opaque red gives 0xFFFF0000, a negative int whose
        /// bits are still what is wanted. On a little-endian machine those bytes sit in memory as
        /// B, G, R, A, which is the Bgra32 layout.
        /// </summary>
        private int ConvertToARGB32(Color color)
        {
            return (color.R << 16) | (color.G << 8) | (color.B) | (color.A << 24);
        }

        private void OnWheelLoaded(object sender, RoutedEventArgs e)
        {
            // The combo box's item order must match the WheelType enum order, since the index is
            // cast directly.
            wheel.WheelType = (WheelType)wheelType.SelectedIndex;            
          
            // A palette is generated only when the wheel has none, starting from yellow with the
            // schema chosen in cboWheelOp and DEF_COLOR_NUMBER colours.
            if (wheel.Wheel.Palette == null)
            {
                Palette.Generate(
                    wheel.Wheel, 
                    Colors.Yellow, 
                    (PaletteSchemaType)cboWheelOp.SelectedIndex, 
                    DEF_COLOR_NUMBER,                
                    1.0, 0.2, 0.2, 0.9, 30.0);
            };

            // Swatch widths depend on the grid's ActualWidth, so each resize runs RefreshAll
            // again.
            this.colors.SizeChanged += (s, ev) =>
            {
                RefreshAll();
            };
        }

        public Palette Palette
        {
            get { return wheel.Wheel.Palette; }
            // Links both directions, the wheel to the palette and the palette back to the wheel; a
            // null value fails at value.Wheel.
            set
            {
                wheel.Wheel.Palette = value;
                value.Wheel = wheel.Wheel;
            }
        }
        /// <summary>
        /// The order matters: ShowPaletteColors creates the name labels that the selection change
        /// marks, and SetupSliders attaches handlers before UpdateSliders sets slider values. Any
        /// nonzero selection is reset to the first colour, and if the index is already 0 the setter
        /// does nothing, but the sliders and markers are still refreshed here.
        /// </summary>
        void RefreshAll()
        {
            ShowPaletteColors();
            SetupSliders();
            SelectedColorIndex = 0;
            UpdateSliders(true, true);
            RedrawColorPointers();
        }

        public int SelectedColorIndex
        {
            get { return m_selectedIndex; }
            set
            {
                // The value indexes the palette directly, so it must lie within its Colors count.
                if (m_selectedIndex != value)
                {
                    // Held during the whole change so the slider values set by UpdateSliders don't
                    // re-enter SelectedColor.
                    m_changing = true;
                    m_selected = wheel.Wheel.Palette.Colors[value];
                    m_selectedIndex = value;
                    UpdateSliders();
                    SelectColorById(value);
                    // Moves the newly selected colour into the first comparison box.
                    ShiftColorCompare();
                    m_changing = false;
                }
            }
        }

        public Color SelectedRgbColor
        {
            get { return m_selected.RgbColor; }
            protected set
            {
                // Goes through the SelectedColor setter, so RGB and alpha edits get the same
                // equality and m_changing checks.
                SelectedColor = value.ToAHSB();
            }
        }

        public AHSB SelectedColor
        {
            get { return m_selected.Color; }
            protected set
            {
                // The comparison is on the RGB result, so a change too small to alter any byte is
                // dropped and raises no redraw.
                if (m_selected.Color.ToColor() != value.ToColor() && !m_changing)
                {
                    m_changing = true;
                    // Changing the hue under a fixed schema breaks that schema, so the palette
                    // becomes Custom; setting the combo box can run OnWheelSchemaSelectionChanged
                    // while m_changing is still true.
                    if (wheel.Wheel.Palette.Schema != PaletteSchemaType.Auto &&
                        m_selected.Color.HueDegree != value.HueDegree)
                    {
                        wheel.Wheel.Palette.Schema = PaletteSchemaType.Custom;
                        cboWheelOp.SelectedIndex = (int)PaletteSchemaType.Custom;
                    }

                    m_selected.Color = value;

                    // In Auto mode every other colour takes the new hue and keeps its saturation
                    // and brightness; e.g. moving the selected colour from 40° to 90° sets all
                    // other colours' HueDegree to 90.
                    if (wheel.Wheel.Palette.Schema == PaletteSchemaType.Auto)
                    {
                        double hue = value.HueDegree;

                        Palette palette = wheel.Wheel.Palette;

                        for (int i = 0; i < palette.Colors.Count; i++)
                        {
                            if (i != m_selectedIndex)
                            {
                                AHSB t = palette.Colors[i].Color;
                                t.HueDegree = hue;
                                // The changed value is written back through the Color property so
                                // the palette entry holds the new hue.
                                palette.Colors[i].Color = t;
                            }
                        }
                    }
                    // Passes true so the wheel's markers move along with this control's markers.
                    InvalidateColors(true, true, true);
                    m_changing = false;
                }
            }
        }

        void OnWheelTypeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The null check covers a call before the wheel field is assigned, and the index
            // comparison skips a selection that already matches.
            if (wheel != null &&
                (int)wheel.WheelType != wheelType.SelectedIndex)
            {
                // The hue slider image comes from the wheel, so a new wheel type needs it redrawn.
                m_updatePaletteSlider = true;

                wheel.WheelType = (WheelType)wheelType.SelectedIndex;
                wheel.Redraw();

                m_changing = true;
                InvalidateColors(true, true, true);
                m_changing = false;
            }
        }

        /// <summary>
        /// The flags let callers skip rewriting text boxes or slider values; the bar colours, the
        /// hue image check and the comparison values are always refreshed.
        /// </summary>
        void UpdateSliders(bool updateText = true, bool updateSliderValue = true)
        {
            Color cc = m_selected.RgbColor;

            if (updateText)
            {
                UpdateText(redText, m_selected.RgbColor.R);
                UpdateText(greenText, m_selected.RgbColor.G);
                UpdateText(blueText, m_selected.RgbColor.B);

                // Hue is shown as the wheel's angle for the colour, not the raw HueDegree, reduced
                // mod 360 and truncated; e.g. 359.7 shows as 359, and 360.0 shows as 0, within the
                // slider's 0–359 range.
                UpdateText(hueText, (int)(wheel.Wheel.GetAngle(m_selected.Color) % 360.0));
                UpdateText(saturationText, m_selected.Color.Saturation255);
                UpdateText(brightnessText, m_selected.Color.Brightness255);

                UpdateText(alphaText, m_selected.RgbColor.A);

                // Alpha comes first; e.g. opaque A=255, R=255, G=128, B=0 gives "#FFFF8000".
                rgbHex.Text = string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", cc.A, cc.R, cc.G, cc.B);
            }

            if (updateSliderValue)
            {
                UpdateSlider(redSlider, m_selected.RgbColor.R);
                UpdateSlider(greenSlider, m_selected.RgbColor.G);
                UpdateSlider(blueSlider, m_selected.RgbColor.B);

                UpdateSlider(hueSlider, (int)(wheel.Wheel.GetAngle(m_selected.Color) % 360.0));
                UpdateSlider(saturationSlider, m_selected.Color.Saturation255);
                UpdateSlider(brightnessSlider, m_selected.Color.Brightness255);

                UpdateSlider(alphaSlider, m_selected.RgbColor.A);
            }

            // Each bar runs from the current colour with that component at its minimum to the same
            // colour at its maximum, so the bars change whenever the colour does.
            redSlider.UpdateBarColor(SelectedRgbColor.Alter(r: 0), SelectedRgbColor.Alter(r: 255));
            greenSlider.UpdateBarColor(SelectedRgbColor.Alter(g: 0), SelectedRgbColor.Alter(g: 255));
            blueSlider.UpdateBarColor(SelectedRgbColor.Alter(b: 0), SelectedRgbColor.Alter(b: 255));

            saturationSlider.UpdateBarColor(SelectedColor.Alter(s: 0).ToColor(), SelectedColor.Alter(s: 1.0).ToColor());
            brightnessSlider.UpdateBarColor(SelectedColor.Alter(br: 0).ToColor(), SelectedColor.Alter(br: 1.0).ToColor());
            alphaSlider.UpdateBarColor(SelectedRgbColor.Alter(a: 0), SelectedRgbColor.Alter(a: 255));

            // draw hue slider
            if (m_updatePaletteSlider)
            {
                hueSlider.UpdateImage();
                m_updatePaletteSlider = false;
            }
            UpdateColorCompareValues();

            System.Diagnostics.Debug.WriteLine("ColorPaletteControl.UpdateSliders");
        }

        void UpdateSlider(ColorComponentSlider slider, int value)
        {
            // Writes only on a difference so no ValueChanged event is raised for an unchanged
            // value.
            if (slider.Value != value)
                slider.Value = value;
        }

        void UpdateText(TextBox text, int value)
        {
            // Writes only on a difference so TextChanged, and through it SetSliderValue, isn't
            // raised needlessly.
            if (text.Text != value.ToString())
                text.Text = value.ToString();
        }

        /// <summary>
        /// Text is clamped to 0..max, e.g. "300" becomes 255 and "-5" becomes 0. Text that isn't a
        /// number falls back to the slider's current value rounded. Empty text is left empty but
        /// still sets the slider to 0.
        /// </summary>
        void SetSliderValue(TextBox text, ColorComponentSlider slider, int max = 255)
        {
            int _value = 0;

            string val = text.Text.Trim();
            if (val.Length > 0)
            {
                if (int.TryParse(val, out _value))
                    _value = Math.Max(0, Math.Min(max, _value));
                else
                    _value = (int)Math.Round(slider.Value, 0);
                // Rewriting the box raises TextChanged and calls this method again; that second
                // pass parses the clamped value, finds the text unchanged and stops.
                if (text.Text != _value.ToString())
                    text.Text = _value.ToString();
            }

            if (slider.Value != _value)
                slider.Value = _value;
        }

        void SetupSliders()
        {
            // RefreshAll runs again on every resize; the handlers are added only the first time.
            if (m_slidersSetUp)
                return;
            m_slidersSetUp = true;

            redSlider.ValueChanged += (s, e) =>
                {
                    // The cast truncates a fractional slider value, e.g. 127.8 becomes 127.
                    SelectedRgbColor = SelectedRgbColor.Alter(r: (byte)e.NewValue);
                };
            redText.TextChanged += (s, e) => SetSliderValue(redText, redSlider);

            greenSlider.ValueChanged += (s, e) =>
                {
                    SelectedRgbColor = SelectedRgbColor.Alter(g: (byte)e.NewValue);
                };
            greenText.TextChanged += (s, e) => SetSliderValue(greenText, greenSlider);

            blueSlider.ValueChanged += (s, e) =>
                {
                    SelectedRgbColor = SelectedRgbColor.Alter(b: (byte)e.NewValue);
                };
            blueText.TextChanged += (s, e) => SetSliderValue(blueText, blueSlider);

            // Matches the mod-360 display in UpdateSliders, so 360° never appears.
            hueSlider.Maximum = 359.0;

            // The hue bar is painted from the wheel's own colours, so it follows the current wheel
            // type.
            hueSlider.UpdateBarColor((loc) => wheel.Wheel.GetColor(loc));

            hueSlider.ValueChanged += (s, e) =>
                {
                    // The slider value is a position on the wheel, which AlterHue turns into a hue
                    // through the wheel.
                    SelectedRgbColor = SelectedRgbColor.AlterHue(wheel.Wheel, e.NewValue);
                };
            hueText.TextChanged += (s, e) => SetSliderValue(hueText, hueSlider, 359);

            saturationSlider.ValueChanged += (s, e) =>
                {
                    // The slider uses a 0–255 scale while AHSB saturation is 0–1, e.g. 128 becomes
                    // about 0.502.
                    SelectedColor = SelectedColor.Alter(s: e.NewValue / 255.0);
                };
            saturationText.TextChanged += (s, e) => SetSliderValue(saturationText, saturationSlider);

            brightnessSlider.ValueChanged += (s, e) =>
                {
                    SelectedColor = SelectedColor.Alter(br: e.NewValue / 255.0);
                };
            brightnessText.TextChanged += (s, e) => SetSliderValue(brightnessText, brightnessSlider);


            alphaSlider.ValueChanged += (s, e) =>
                {
                    SelectedRgbColor = SelectedRgbColor.Alter(a: (byte)e.NewValue);
                };
            alphaText.TextChanged += (s, e) => SetSliderValue(alphaText, alphaSlider);

        }

        /// <summary>
        /// Redraws in order: swatches, sliders and text, the map markers, then the wheel's markers
        /// if asked.
        /// </summary>
        void InvalidateColors(bool updateText = true, bool updateSliderValue = true, bool updatePointers = true)
        {
            ShowPaletteColors();
            UpdateSliders(updateText, updateSliderValue);
            RedrawColorPointers();
            if (updatePointers)
                wheel.RedrawColorPointers();

        }
        

        /// <summary>
        /// The 16-pixel markers are rebuilt only when the colour count changes; otherwise they are
        /// just recoloured and moved.
        /// </summary>
        public void RedrawColorPointers()
        {
            // draw sample points on brisat            
            double bW = this.brisat.Width;
            double bH = this.brisat.Height;

            Palette palette = wheel.Wheel.Palette;

            double dim = 16;

            if (m_samplesb == null || m_samplesb.Length != palette.Colors.Count)
            {
                if (m_samplesb != null)
                    this.canvasBriSat.Children.Clear();

                m_samplesb = new Ellipse[palette.Colors.Count];

                for (int i = 0; i < m_samplesb.Length; i++)
                {
                    m_samplesb[i] = new Ellipse()
                    {
                        Opacity = 0.8,
                        IsHitTestVisible = true,
                        Width = dim,
                        Height = dim,
                        Fill = palette.Colors[i].RgbColor.ToBrush(),
                        StrokeThickness = i == 0 ? 2 : 1,
                        Stroke = Colors.Black.ToBrush(),
                        Tag = i,
                        Cursor = Cursors.Hand,
                    };
                    // The tooltip shows the colour's name as it was when the marker was created.
                    m_samplesb[i].SetValue(ToolTipService.ToolTipProperty, palette.Colors[i].Name);
                    canvasBriSat.Children.Add(m_samplesb[i]);
                    SetPointEvents(m_samplesb[i]);

                }
                System.Diagnostics.Debug.WriteLine("ColorPaletteControl.InvalidateColors - recreate all color pointers");
            }

            for (int i = 0; i < m_samplesb.Length; i++)
            {
                AHSB c = palette.Colors[i].Color;

                // The marker is centred on its colour, with brightness measured upward; e.g. on a
                // 200×200 map, saturation 0.5 and brightness 0.75 give left 92 and top 42.
                double left = c.Saturation * bW - dim / 2;
                double top = bH - c.Brightness * bH - dim / 2;

                m_samplesb[i].Fill = palette.Colors[i].RgbColor.ToBrush();
                m_samplesb[i].SetValue(Canvas.LeftProperty, left);
                m_samplesb[i].SetValue(Canvas.TopProperty, top);
            }

            UpdateColorCompareValues();

            System.Diagnostics.Debug.WriteLine("ColorPaletteControl.InvalidateColors");
        }

        /// <summary>
        /// Each marker gets its own drag flag, captured by the closures below. Pressing selects the
        /// marker's colour and captures the mouse, so moves outside the marker still arrive until
        /// release.
        /// </summary>
        void SetPointEvents(Ellipse e)
        {
            bool drag = false;

            e.MouseLeftButtonDown += (s, ev) =>
                {
                    drag = true;
                    this.SelectedColorIndex = (int)(s as FrameworkElement).Tag;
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
                        double bW = this.brisat.Width;
                        double bH = this.brisat.Height;

                        double dim = (s as Ellipse).Width;

                        Point p = ev.GetPosition(this.canvasBriSat);

                        AHSB c = SelectedColor;

                        // The pointer position is turned back into saturation and brightness by
                        // the inverse of the mapping in RedrawColorPointers.
                        c.Saturation = p.X / bW;
                        c.Brightness = 1.0 - p.Y / bH;
                        c.Fix();

                        SelectedColor = c; // we are updating sliders here

                        // The marker is placed from the values after Fix, not from the raw pointer
                        // position.
                        double left = c.Saturation * bW - dim / 2;
                        double top = bH - c.Brightness * bH - dim / 2;

                        (s as FrameworkElement).SetValue(Canvas.LeftProperty, left);
                        (s as FrameworkElement).SetValue(Canvas.TopProperty, top);
                    }
                };
        }
        // color comparing block
        void UpdateColorCompare()
        {
            // Fills three combo boxes with the palette names and preselects the first three
            // colours, or fewer when the palette is shorter.
            List<PaletteColor> colors = wheel.Wheel.Palette.Colors;

            cboColor1.Items.Clear();
            cboColor2.Items.Clear();
            cboColor3.Items.Clear();

            foreach (PaletteColor c in colors)
            {
                // Each combo box gets its own ComboBoxItem, because a WPF element can have
                // only one parent. The palette colour in Tag is shared.
                ComboBoxItem i = new ComboBoxItem() { Content = c.Name, Tag = c };

                cboColor1.Items.Add(i);

                ComboBoxItem p = new ComboBoxItem() { Content = c.Name, Tag = c };

                cboColor2.Items.Add(p);

                ComboBoxItem s = new ComboBoxItem() { Content = c.Name, Tag = c };

                cboColor3.Items.Add(s);
            }
            cboColor1.SelectedIndex = 0;
            cboColor2.SelectedIndex = 1;
            // Stays within the colour count, e.g. a two-colour palette selects index 1 here.
            cboColor3.SelectedIndex = Math.Min(colors.Count - 1, 2);
        }
        /// <summary>
        /// Works like a history: with boxes at 0, 1, 2, selecting colour 5 leaves them at 5, 0, 1,
        /// and the oldest index is dropped.
        /// </summary>
        void ShiftColorCompare()
        {
            cboColor3.SelectedIndex = cboColor2.SelectedIndex;
            cboColor2.SelectedIndex = cboColor1.SelectedIndex;
            cboColor1.SelectedIndex = SelectedColorIndex;
            UpdateColorCompareValues();
        }

        void UpdateColorCompareValues()
        {
            // Needs all three boxes set; otherwise every figure is blanked.
            if (cboColor1.SelectedItem != null && cboColor2.SelectedItem != null && cboColor3.SelectedItem != null)
            {
                
                PaletteColor pc1 = (cboColor1.SelectedItem as ComboBoxItem).Tag as PaletteColor;
                PaletteColor pc2 = (cboColor2.SelectedItem as ComboBoxItem).Tag as PaletteColor;
                PaletteColor pc3 = (cboColor3.SelectedItem as ComboBoxItem).Tag as PaletteColor;

                // Pairs compare box 1 with box 2 and box 2 with box 3; every figure is rounded to
                // two decimals and formatted with the current culture.
                contrastRatio.Text = Math.Round(pc1.Color.ToColor().GetW3CLuminosityContrastRatio(pc2.Color.ToColor()), 2).ToString().Trim();
                contrastRatio2.Text = Math.Round(pc2.Color.ToColor().GetW3CLuminosityContrastRatio(pc3.Color.ToColor()), 2).ToString().Trim();

                colorDiff.Text = Math.Round(pc1.Color.ToColor().GetW3CColorDifference(pc2.Color.ToColor()), 2).ToString().Trim();
                colorDiff2.Text = Math.Round(pc2.Color.ToColor().GetW3CColorDifference(pc3.Color.ToColor()), 2).ToString().Trim();

                double bri1 = pc1.Color.ToColor().GetW3CBrightness();
                double bri2 = pc2.Color.ToColor().GetW3CBrightness();
                double bri3 = pc3.Color.ToColor().GetW3CBrightness();

                colorBri1.Text = Math.Round(bri1, 2).ToString().Trim();
                colorBri2.Text = Math.Round(bri2, 2).ToString().Trim();
                colorBri3.Text = Math.Round(bri3, 2).ToString().Trim();

                // The brightness difference is the absolute gap, so the order of the two colours
                // doesn't matter.
                colorBriDiff.Text = Math.Round(Math.Abs(bri1 - bri2), 2).ToString().Trim();               
                colorBriDiff2.Text = Math.Round(Math.Abs(bri2 - bri3), 2).ToString().Trim();
            }
            else
            {
                // no values or color compare
                contrastRatio.Text = contrastRatio2.Text = colorDiff.Text = colorDiff2.Text = 
                colorBri1.Text = colorBri2.Text = colorBri3.Text = colorBriDiff.Text = colorBriDiff2.Text = string.Empty;
            }
        }
        // end color compare block

        void ShowPaletteColors()
        {
            // Does nothing while the grid has no width yet, so the SizeChanged call to RefreshAll
            // fills it after layout.
            List<PaletteColor> colors = wheel.Wheel.Palette.Colors;

            if (this.colors.ActualWidth > 0)
            {
                // A rebuild happens only on the first call or a colour-count change; otherwise
                // only the backgrounds are recoloured, and widths are not recalculated.
                if (this.colors.ColumnDefinitions.Count != colors.Count ||
                    this.m_samples == null)
                {
                    // one loop to show color compare combo boxes
                    UpdateColorCompare();

                    this.colors.ColumnDefinitions.Clear();

                    // Clearing the children also removes the selector outline, so m_selector is
                    // reset and recreated on the next selection.
                    this.colors.Children.Clear();

                    m_samples = new Border[colors.Count];
                    m_names = new TextBlock[colors.Count];

                    m_selector = null;
                     

                    for (int i = 0; i < colors.Count; i++)
                    {
                        this.colors.ColumnDefinitions.Add(
                            new ColumnDefinition()
                            {
                                Width = new GridLength(0, GridUnitType.Auto)
                            });
                    }

                    for (int i = 0; i < colors.Count; i++)
                    {
                        Border b = new Border()
                        {
                            Height = 100,
                            Width = this.colors.ActualWidth / colors.Count - 1,
                            Cursor = Cursors.Hand
                        };

                        b.SetValue(Grid.RowProperty, 0);
                        b.SetValue(Grid.ColumnProperty, i);

                        m_samples[i] = b;
                        b.Tag = i;
                        b.MouseLeftButtonDown += (s, e) =>
                            {
                                this.SelectedColorIndex = (int)(s as FrameworkElement).Tag;
                            };

                        this.colors.Children.Add(b);

                        TextBlock t = new TextBlock()
                        {
                            Foreground = ColorManager.GetSolidBrush("WindowText"),
                            HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                            Cursor = Cursors.Hand,
                            Text = colors[i].Name,
                        };
                        
                        m_names[i] = t;
                        t.Tag = i;
                        t.SetValue(TextOptions.TextHintingModeProperty, TextHintingMode.Animated);
                        t.SetValue(Grid.RowProperty, 1);
                        t.SetValue(Grid.ColumnProperty, i);
                        t.MouseLeftButtonDown += (s, e) =>
                        {
                            this.SelectedColorIndex = (int)(s as FrameworkElement).Tag;
                        };
                        this.colors.Children.Add(t);
                    }

                    // Puts the selection outline and bold label back on the rebuilt grid.
                    if (m_selectedIndex >= 0)
                        SelectColorById(m_selectedIndex);
                }

                for (int i = 0; i < colors.Count; i++)
                {
                    m_samples[i].Background = colors[i].RgbColor.ToBrush();
                }
            }
        }

        void SelectColorById(int id)
        {
            // Does nothing until ShowPaletteColors has built the labels.
            if (m_names != null)
            {
                if (m_selector == null)
                {
                    m_selector = new Border()
                        {
                            Background = Colors.Transparent.ToBrush(),
                            BorderThickness = new Thickness(1),
                            BorderBrush = ColorManager.GetSolidBrush("WindowText"),
                            VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                            HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                            IsHitTestVisible = false,
                        };
                    colors.Children.Add(m_selector);
                }

                foreach (TextBlock t in m_names)
                {
                    if (id == (int)t.Tag)
                    {
                        t.FontWeight = FontWeights.Bold;
                    }
                    else
                        t.FontWeight = FontWeights.Normal;
                }

                m_selector.SetValue(Grid.RowProperty, 0);
                // The outline spans both rows, framing the swatch and its name together.
                m_selector.SetValue(Grid.RowSpanProperty, 2);
                m_selector.SetValue(Grid.ColumnProperty, id);
            }
        }



        void OnWheelSchemaSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (wheel != null)
            {
                Palette palette = wheel.Wheel.Palette;
                // The combo box's index is cast straight to the schema enum, so their orders must
                // match.
                PaletteSchemaType val = (PaletteSchemaType)cboWheelOp.SelectedIndex;
                // A fixed schema is applied first, BaseAngle is reassigned to its own value and
                // the selection returns to the first colour; Custom skips these steps.
                if (val != PaletteSchemaType.Custom)
                {
                    palette.Schema = val;
                    palette.BaseAngle = palette.BaseAngle;
                    SelectedColorIndex = 0;
                }
                palette.Schema = val;
                wheel.Redraw();

                // The SelectedColor setter's switch to Custom runs this with m_changing already
                // held, and that hold must outlast it.
                bool changing = m_changing;
                m_changing = true;
                InvalidateColors(true, true, true);
                m_changing = changing;
            }
        }
        void OnToggleSaturationClick(object sender, RoutedEventArgs e)
        {
            // The toggle's checked state switches the wheel's Saturation mode.
            wheel.Saturation = (sender as System.Windows.Controls.Primitives.ToggleButton).IsChecked.Value;
        }

        void OnColorCompareSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any change in the three comparison boxes recomputes their figures.
            UpdateColorCompareValues();
        }

        void OnButtonOKClick(object sender, RoutedEventArgs e)
        {
            // Raised only when there is a subscriber.
            if (OnOK != null)
                OnOK(this, EventArgs.Empty);
        }

        void OnButtonCancelClick(object sender, RoutedEventArgs e)
        {
            // Raised only when there is a subscriber.
            if (OnCancel != null)
                OnCancel(this, EventArgs.Empty);
        }

    }
}
