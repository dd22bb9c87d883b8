/*
 * Implements a WPF color palette editor that keeps a shared Palette in step with a wheel view, a
 * brightness/saturation view (brisat), a row of clickable color swatches, seven component sliders
 * with text boxes, and three comparison slots. Changes from the wheel or brisat go through
 * InvalidateColors, which redraws the swatches, sliders and pointers, and edits from sliders or
 * text go back through the SelectedRgbColor/SelectedColor setters into the selected PaletteColor.
 * The m_changing flag is a shared reentrancy guard: while it is true, slider ValueChanged events
 * raised by programmatic updates do not write back into the color. RefreshAll, run on Loaded and
 * on each resize of the swatch grid, re-derives the wheel and tool indices from the palette and
 * rebuilds the display.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using ColorWheel.Core;

namespace ColorWheel.Controls
{
    /// <summary>
    /// Interaction logic for ColorPaletteControl.xaml
    /// </summary>
    public partial class ColorPaletteControl : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        private const int DEF_COLOR_NUMBER = 10; //default color numbers of new control

        /// <summary>
        /// Swatches and name labels are indexed like Palette.Colors; both are rebuilt together in
        /// ShowPaletteColors when the color count changes.
        /// </summary>
        Border[] m_samples = null;
        TextBlock[] m_names = null;
        /// <summary>
        /// Outline drawn over the selected column; created lazily in SelectColorById and reset to
        /// null whenever the grid children are cleared.
        /// </summary>
        Border m_selector = null;

        PaletteColor m_selected = new PaletteColor(); //current selected color
        int m_selectedIndex = -1;
        /// <summary>
        /// While true, the SelectedColor setter ignores incoming values, so slider updates made by
        /// code are not treated as user edits.
        /// </summary>
        bool m_changing = false; //prevent changing during value update
        /// <summary>
        /// Set whenever the wheel type changes so the next UpdateSliders redraws the hue bar image
        /// for the new wheel.
        /// </summary>
        bool m_updatePaletteSlider = true;
        bool m_slidersSetUp = false; //slider handlers are added once

        int m_wheelIndex = 0;
        int m_toolIndex = 0;

        /// <summary>
        /// Fallback used by the Wheel property before the wheel view has its own wheel.
        /// </summary>
        ColorWheelBase m_defWheel = new RGBColorWheel();

        public event EventHandler OnOK;
        public event EventHandler OnCancel;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public ColorPaletteControl()
        {
            InitializeComponent();
            DataContext = this;

            wheel.Loaded += OnWheelLoaded;
            // Each palette or color change from the views is wrapped in m_changing so the
            // refreshed sliders do not push values back into the selected color.
            wheel.PaletteUpdated += (s, e) =>
            {
                m_changing = true;
                InvalidateColors(true, true, false);
                m_changing = false;
            };
            wheel.ColorSelected += (s, arg) => { SelectedColorIndex = arg.Value; };
            wheel.ColorsUpdated += (s, e) =>
            {
                m_changing = true;
                InvalidateColors(true, true, false);
                m_changing = false;
            };

            brisat.ColorsUpdated += (s, e) =>
            {
                m_changing = true;
                InvalidateColors(true, true, false);
                m_changing = false;
            };

            brisat.ColorSelected += (s, arg) => { SelectedColorIndex = arg.Value; };

            // Loaded can arrive before the swatch grid has a width, so RefreshAll is also run from
            // the grid's SizeChanged handler.
            Loaded += (s, e) => RefreshAll();

            DataContext = this;
        }

        public void FirePropertyChanged(String name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        //the selected wheel type
        public int SelectedWheelIndex
        {
            get
            {
                return m_wheelIndex;
            }
            set
            {
                if (m_wheelIndex != value)
                {
                    // Called before m_wheelIndex is stored so UpdateWheelTypeChanged still sees
                    // the old index; it takes the new index from the wheelType combo box, not from
                    // value.
                    UpdateWheelTypeChanged();
                    m_wheelIndex = value;                    
                }

                FirePropertyChanged("SelectedWheelIndex");
            }
        }

        private void UpdateWheelTypeChanged()
        {
            // Maps combo index 0 to RGB, 1 to RYB and anything else to RYGB; the palette's wheel
            // is replaced only when the type actually differs, and the current base angle is
            // reapplied so the palette colors are recomputed on the new wheel.
            if (wheelType != null)
            {
                int index = wheelType.SelectedIndex;
                if (m_wheelIndex != index)
                {
                    ColorWheelBase wheel;
                    switch (index)
                    {
                        case 0:
                            wheel = new RGBColorWheel();
                            break;
                        case 1:
                            wheel = new RYBColorWheel();
                            break;
                        default:
                        case 2:
                            wheel = new RYGBColorWheel();
                            break;
                    }

                    if (Palette.Wheel.GetType() != wheel.GetType())
                    {
                        m_updatePaletteSlider = true;
                        Palette.Wheel = wheel;
                        Palette.UpdateBaseAngle(Palette.BaseAngle);
                    }

                    m_changing = true;

                    InvalidateColors(true, true, false);

                    m_changing = false;

                    m_wheelIndex = index;
                }
            }
        }

        //the selected color relation schema
        public int SelectedToolIndex
        {
            get
            {
                return m_toolIndex;
            }
            set
            {
                if (m_toolIndex != value)
                {
                    m_toolIndex = value;
                    WheelSchemaChanged();
                }

                FirePropertyChanged("SelectedToolIndex");
            }
        }

        /// <summary>
        /// The schema is read from cboWheelOp's index, not from m_toolIndex. For any schema other
        /// than Free, reassigning BaseAngle regenerates the colors and selection returns to the
        /// first color.
        /// </summary>
        private void WheelSchemaChanged()
        {
            if (wheel != null)
            {
                var palette = wheel.Palette;
                PaletteSchemaType schema = (PaletteSchemaType)cboWheelOp.SelectedIndex;

                if (schema != PaletteSchemaType.Free)
                {
                    palette.Schema = schema;
                    palette.BaseAngle = palette.BaseAngle; //assign itself to rebuild schema

                    SelectedColorIndex = 0;
                }
                palette.Schema = schema;

                // Held so the refreshed hue slider does not switch the new schema back to Free;
                // the SelectedColor setter's own hold must outlast this.
                bool changing = m_changing;
                m_changing = true;
                InvalidateColors(true, true, true);
                m_changing = changing;
            }
        }

        private void OnWheelLoaded(object sender, RoutedEventArgs e)
        {
            //recompute layout
            colors.SizeChanged += (s, ev) =>
            {
                RefreshAll();
            };
        }

        #region public property and function calls

        /// <summary>
        /// The setter hands the same Palette to both the wheel and brisat so they edit one shared
        /// color list; the getter reads it from the wheel.
        /// </summary>
        public Palette Palette
        {
            get
            {
                return wheel.Palette;
            }
            set
            {
                wheel.Palette = value;
                brisat.Palette = value;
            }
        }

        /// <summary>
        /// Indices are written to the fields directly so the setters' side effects (wheel
        /// replacement, schema rebuild) do not run during a refresh.
        /// </summary>
        private void RefreshAll()
        {
            if (Palette != null)
            {
                if (Palette.Wheel != null)
                {
                    Type t = Palette.Wheel.GetType();

                    if (t == typeof(RGBColorWheel))
                        m_wheelIndex = 0;
                    else if (t == typeof(RYBColorWheel))
                        m_wheelIndex = 1;
                    else
                        m_wheelIndex = 2;
                }

                m_toolIndex = (int)Palette.Schema;
            }

            ShowPaletteColors();
            SetupSliders();
            // This assignment does nothing when index 0 is already selected, so UpdateSliders is
            // called explicitly afterwards.
            SelectedColorIndex = 0;
            UpdateSliders();
            brisat.DrawPointers(false);

            // An empty property name tells WPF bindings that every property of the control may
            // have changed.
            FirePropertyChanged(string.Empty);
        }
        #endregion

        //the color that currently selected
        public PaletteColor CurrentColor
        {
            get
            {
                return m_selected;
            }
            set
            {
                m_selected = value;

                FirePropertyChanged("CurrentColor");
            }
        }

        /// <summary>
        /// The value must be a valid index into Palette.Colors; setting the current index again is
        /// ignored. Selecting also pushes the color into the first comparison slot.
        /// </summary>
        public int SelectedColorIndex
        {
            get
            {
                return m_selectedIndex;
            }

            set
            {
                if (m_selectedIndex != value && wheel != null && wheel.Palette != null)
                {
                    m_changing = true;

                    CurrentColor = wheel.Palette.Colors[value];
                    m_selectedIndex = value;
                    UpdateSliders();

                    SelectColorById(value);
                    ShiftColorCompare();

                    m_changing = false;
                }
            }
        }

        //the RGB color value of slected color
        public Color SelectedRgbColor
        {
            get
            {
                return CurrentColor.RgbColor;
            }
            protected set
            {
                this.SelectedColor = value.ToAHSB();
            }
        }

        //the AHSB color value of current selected color
        public AHSB SelectedColor
        {
            get
            {
                return CurrentColor.Color;
            }
            protected set
            {
                // Comparing via ToColor ignores changes that do not alter the resulting RGB value.
                // In Monochromatic mode a hue change is instead copied to every other color, each
                // keeping its own saturation and brightness; in any other schema a hue change
                // switches the palette to Free.
                if (CurrentColor.Color.ToColor() != value.ToColor() && !m_changing)
                {
                    m_changing = true;

                    if (wheel.Palette.Schema != PaletteSchemaType.Monochromatic &&
                        CurrentColor.Color.HueDegree != value.HueDegree)
                        //switch to free form
                    {
                        wheel.Palette.Schema = PaletteSchemaType.Free;
                        // Keeps the schema combo box in step with the palette's new Free schema.
                        cboWheelOp.SelectedIndex = (int)PaletteSchemaType.Free;
                    }

                    CurrentColor.Color = value;
                    if (wheel.Palette.Schema == PaletteSchemaType.Monochromatic)
                    {
                        double deg = value.HueDegree;
                        Palette p = wheel.Palette;
                        for (int i = 0; i < p.Colors.Count; i++)
                        {
                            if (i != m_selectedIndex)
                            {
                                AHSB color = p.Colors[i].Color;
                                color.HueDegree = deg;
                                p.Colors[i].Color = color;
                            }
                        }
                    }
                    InvalidateColors(true, true, true);

                    m_changing = false;
                }
            }
        }

        /// <summary>
        /// Hue text and slider values are computed against this wheel, so they follow the wheel
        /// type currently in use.
        /// </summary>
        private ColorWheelBase Wheel
        {
            get
            {
                if (wheel != null && wheel.Wheel != null)
                    return wheel.Wheel;
                else
                    return m_defWheel;
            }
        }

        /// <summary>
        /// Hue is the wheel angle wrapped into 0..359 and truncated, e.g. an angle of 360.0 shows
        /// as 0. Saturation and brightness are shown on a 0..255 scale.
        /// </summary>
        private void UpdateSliders(Boolean updateText = true, Boolean updateSliderValue = true)
        {
            Color c = CurrentColor.RgbColor;

            if (updateText)
            {
                UpdateText(redText, CurrentColor.RgbColor.R);
                UpdateText(greenText, CurrentColor.RgbColor.G);
                UpdateText(blueText, CurrentColor.RgbColor.B);
                UpdateText(hueText, (int)(Wheel.GetAngle(CurrentColor.Color) % 360));
                UpdateText(saturationText, CurrentColor.Color.Saturation255);
                UpdateText(brightnessText, CurrentColor.Color.Brightness255);
                UpdateText(alphaText, CurrentColor.RgbColor.A);

                //hex value
                rgbHex.Text = String.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", c.A, c.R, c.G, c.B);
            }
            if (updateSliderValue)
            {
                //update sliders against colors
                UpdateSlider(redSlider, CurrentColor.RgbColor.R);
                UpdateSlider(greenSlider, CurrentColor.RgbColor.G);
                UpdateSlider(blueSlider, CurrentColor.RgbColor.B);
                UpdateSlider(hueSlider, (int)(Wheel.GetAngle(CurrentColor.Color) % 360));
                UpdateSlider(saturationSlider, CurrentColor.Color.Saturation255);
                UpdateSlider(brightnessSlider, CurrentColor.Color.Brightness255);
                UpdateSlider(alphaSlider, CurrentColor.RgbColor.A);
            }

            // -start update slider color

            redSlider.UpdateBarColor(SelectedRgbColor.Alter(r: 0), SelectedRgbColor.Alter(r: 255));

            greenSlider.UpdateBarColor(SelectedRgbColor.Alter(g: 0), SelectedRgbColor.Alter(g: 255));

            blueSlider.UpdateBarColor(SelectedRgbColor.Alter(b: 0), SelectedRgbColor.Alter(b: 255));

            saturationSlider.UpdateBarColor(SelectedColor.Alter(s: 0).ToColor(), SelectedColor.Alter(s: 1).ToColor());

            brightnessSlider.UpdateBarColor(SelectedColor.Alter(br: 0).ToColor(), SelectedColor.Alter(br: 1).ToColor());

            alphaSlider.UpdateBarColor(SelectedRgbColor.Alter(a: 0), SelectedRgbColor.Alter(a: 255));

            // The hue bar image is drawn on the first call and after each wheel type change.
            if (m_updatePaletteSlider)
            {
                hueSlider.UpdateImage();
                m_updatePaletteSlider = false;
            }
            // -end update slider color

            UpdateColorCompareValues();

            System.Diagnostics.Debug.WriteLine("ColorPaletteControl.UpdateSliders");
        }

        /// <summary>
        /// Assigning only on a real change avoids raising ValueChanged needlessly.
        /// </summary>
        private void UpdateSlider(ColorComponentSlider slider, int value)
        {
            if (slider.Value != value)
            {
                slider.Value = value;
            }
        }

        /// <summary>
        /// Skipping equal text avoids a TextChanged event that would run SetSliderValue again.
        /// </summary>
        private void UpdateText(TextBox text, int value)
        {
            if (text.Text != value.ToString())
            {
                text.Text = value.ToString();
            }
        }

        /// <summary>
        /// Clamps typed numbers to 0..max, e.g. "300" with max 255 becomes 255 and the box is
        /// rewritten to "255"; non-numeric text reverts to the slider's rounded value. Blank text
        /// leaves the box as is but sets the slider to 0.
        /// </summary>
        private void SetSliderValue(TextBox text, ColorComponentSlider slider, int max = 255)
        {
            int val = 0;
            string str = text.Text.Trim();
            if (str.Length > 0)
            {
                if (int.TryParse(str, out val))
                {
                    val = Math.Max(0, Math.Min(max, val));
                }
                else
                {
                    val = (int)Math.Round(slider.Value, 0);
                }

                if (text.Text != val.ToString())
                {
                    text.Text = val.ToString();
                }
            }

            if (slider.Value != val)
            {
                slider.Value = val;
            }
        }

        /// <summary>
        /// RefreshAll runs many times, so m_slidersSetUp ensures the handlers are attached only
        /// once; if the wheel has no wheel yet, setup waits for a later refresh.
        /// </summary>
        private void SetupSliders()
        {
            if(wheel != null && wheel.Wheel != null && !m_slidersSetUp)
            {
                m_slidersSetUp = true;
                redSlider.ValueChanged += (s, e) =>
                {
                    SelectedRgbColor = SelectedRgbColor.Alter(r: (byte)e.NewValue);
                };
                redText.TextChanged += (s, e) => SetSliderValue(redText, redSlider, 255);

                greenSlider.ValueChanged += (s, e) =>
                {
                    SelectedRgbColor = SelectedRgbColor.Alter(g: (byte)e.NewValue);
                };
                greenText.TextChanged += (s, e) => SetSliderValue(greenText, greenSlider, 255);

                blueSlider.ValueChanged += (s, e) =>
                {
                    SelectedRgbColor = SelectedRgbColor.Alter(b: (byte)e.NewValue);
                };
                blueText.TextChanged += (s, e) => SetSliderValue(blueText, blueSlider, 255);

                hueSlider.Maximum = 359;
                // The hue bar asks the Wheel property for each location's color at draw time, so
                // it follows the current wheel type when the image is redrawn.
                hueSlider.UpdateBarColor((double loc) =>
                {

                    return Wheel.GetColor(loc);

                }
                );
                hueSlider.ValueChanged += (s, e) =>
                {
                    SelectedRgbColor = SelectedRgbColor.AlterHue(wheel.Wheel, e.NewValue);
                };
                hueText.TextChanged += (s, e) => SetSliderValue(hueText, hueSlider, 359);

                saturationSlider.ValueChanged += (s, e) =>
                {
                    // Slider values 0..255 are scaled to the 0..1 AHSB range, e.g. 128 gives about
                    // 0.502.
                    SelectedColor = SelectedColor.Alter(s: e.NewValue / 255.0);
                };
                saturationText.TextChanged += (s, e) => SetSliderValue(saturationText, saturationSlider, 255);

                brightnessSlider.ValueChanged += (s, e) =>
                {
                    SelectedColor = SelectedColor.Alter(br: e.NewValue / 255.0);
                };
                brightnessText.TextChanged += (s, e) => SetSliderValue(brightnessText, brightnessSlider, 255);

                alphaSlider.ValueChanged += (s, e) =>
                {
                    SelectedRgbColor = SelectedRgbColor.Alter(a: (byte)e.NewValue);
                };
                alphaText.TextChanged += (s, e) => SetSliderValue(alphaText, alphaSlider, 255);
            }
        }

        /// <summary>
        /// Redraws swatches, sliders and brisat's pointers from the current palette; callers set
        /// m_changing around it when the update comes from code.
        /// </summary>
        private void InvalidateColors(bool updateText = true, bool updateSliderValue = true, bool updatePointers = true)
        {
            ShowPaletteColors();
            UpdateSliders(updateText, updateSliderValue);
            brisat.DrawPointers(false);
        }

        /// <summary>
        /// Each combo box gets its own ComboBoxItem because a WPF element can belong to only one
        /// parent. Defaults compare colors 0, 1 and 2, with the third slot limited to the last
        /// color.
        /// </summary>
        private void UpdateColorCompare()
        {
            var colors = wheel.Palette.Colors;
            cboColor1.Items.Clear();
            cboColor2.Items.Clear();
            cboColor3.Items.Clear();

            foreach (var color in colors)
            {
                ComboBoxItem ci = new ComboBoxItem() { Content = color.Name, Tag = color};
                cboColor1.Items.Add(ci);

                ComboBoxItem ci2 = new ComboBoxItem() { Content = color.Name, Tag = color};
                cboColor2.Items.Add(ci2);

                ComboBoxItem ci3 = new ComboBoxItem() { Content = color.Name, Tag = color};
                cboColor3.Items.Add(ci3);
            }

            cboColor1.SelectedIndex = 0;
            cboColor2.SelectedIndex = 1;
            cboColor3.SelectedIndex = Math.Min(colors.Count - 1, 2);

            UpdateColorCompareValues();
        }

        /// <summary>
        /// Works as a short history: selecting color 4 while the slots show 0, 1, 2 changes them to
        /// 4, 0, 1.
        /// </summary>
        private void ShiftColorCompare()
        {
            if (cboColor1.SelectedIndex != this.SelectedColorIndex)
            {
                cboColor3.SelectedIndex = cboColor2.SelectedIndex;
                cboColor2.SelectedIndex = cboColor1.SelectedIndex;
                cboColor1.SelectedIndex = this.SelectedColorIndex;

                UpdateColorCompareValues();
            }
        }

        /// <summary>
        /// Slot 1 is compared with slot 2 and slot 2 with slot 3; values are rounded to two
        /// decimals, and brightness differences are absolute. If any slot has no selection, all
        /// fields are cleared.
        /// </summary>
        private void UpdateColorCompareValues()
        {
            if (cboColor1.SelectedItem != null && cboColor2.SelectedItem != null && cboColor3.SelectedItem != null)
            {
                PaletteColor color1 = (cboColor1.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag as PaletteColor;
                PaletteColor color2 = (cboColor2.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag as PaletteColor;
                PaletteColor color3 = (cboColor3.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag as PaletteColor;

                contrastRatio.Text = Math.Round(ColorExt.GetW3CLuminosityContrastRatio(color1.Color.ToColor(), color2.Color.ToColor()), 2).ToString().Trim();
                contrastRatio2.Text = Math.Round(ColorExt.GetW3CLuminosityContrastRatio(color2.Color.ToColor(), color3.Color.ToColor()), 2).ToString().Trim();
                colorDiff.Text = Math.Round(ColorExt.GetW3CColorDifference(color1.Color.ToColor(), color2.Color.ToColor()), 2).ToString().Trim();
                colorDiff2.Text = Math.Round(ColorExt.GetW3CColorDifference(color2.Color.ToColor(), color3.Color.ToColor()), 2).ToString().Trim();
                
                double bri1 = ColorExt.GetW3CBrightness(color1.Color.ToColor());
                double bri2 = ColorExt.GetW3CBrightness(color2.Color.ToColor());
                double bri3 = ColorExt.GetW3CBrightness(color3.Color.ToColor());
                colorBri1.Text = Math.Round(bri1, 2).ToString().Trim();
                colorBri2.Text = Math.Round(bri2, 2).ToString().Trim();
                colorBri3.Text = Math.Round(bri3, 2).ToString().Trim();

                colorBriDiff.Text = Math.Round(Math.Abs(bri1 - bri2), 2).ToString().Trim();
                colorBriDiff2.Text = Math.Round(Math.Abs(bri2 - bri3), 2).ToString().Trim();
            }
            else
            {
                contrastRatio.Text = string.Empty;
                contrastRatio2.Text = string.Empty;
                colorDiff.Text = string.Empty;
                colorDiff2.Text = string.Empty;
                colorBri1.Text = colorBri2.Text = colorBri3.Text = string.Empty;
                colorBriDiff.Text = colorBriDiff2.Text = string.Empty;
            }
        }

        /// <summary>
        /// Nothing is built until the grid has a width, which the SizeChanged refresh later
        /// provides. The grid is rebuilt only on first use or when the color count changes;
        /// otherwise only the swatch backgrounds are refreshed.
        /// </summary>
        private void ShowPaletteColors()
        {
            if (wheel != null && wheel.Palette != null)
            {
                var colors = wheel.Palette.Colors;
                if (this.colors.ActualWidth > 0)
                {
                    if (this.colors.ColumnDefinitions.Count != colors.Count || m_samples == null)
                    {
                        UpdateColorCompare();

                        this.colors.ColumnDefinitions.Clear();
                        this.colors.Children.Clear();
                        m_samples = new Border[colors.Count];
                        m_names = new TextBlock[colors.Count];
                        m_selector = null;
                        for (int i = 0; i < colors.Count; i++)
                        {
                            this.colors.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0, GridUnitType.Auto) });
                        }

                        for (int i = 0; i < colors.Count; i++)
                        {
                            // Swatch width splits the grid width evenly, e.g. a 500-wide grid with
                            // 5 colors gives 99 per swatch. The Tag holds the column index read by
                            // the click handler.
                            Border b = new Border() { Height = 100, Width = this.colors.ActualWidth / colors.Count - 1, Cursor = Cursors.Hand };
                            b.SetValue(Grid.RowProperty, 0);
                            b.SetValue(Grid.ColumnProperty, i);
                            m_samples[i] = b;
                            b.Tag = i;

                            b.MouseLeftButtonDown += (s, e) => SelectedColorIndex = (int)(s as FrameworkElement).Tag;
                            this.colors.Children.Add(b);

                            TextBlock tb = new TextBlock() { Foreground = ColorManager.GetSolidBrush("WindowText"), HorizontalAlignment = System.Windows.HorizontalAlignment.Center, Cursor = Cursors.Hand, Text = colors[i].Name };
                            m_names[i] = tb;
                            tb.Tag = i;
                            tb.SetValue(TextOptions.TextHintingModeProperty, System.Windows.Media.TextHintingMode.Animated);
                            tb.SetValue(Grid.RowProperty, 1);
                            tb.SetValue(Grid.ColumnProperty, i);
                            tb.MouseLeftButtonDown += (s, e) => SelectedColorIndex = (int)(s as FrameworkElement).Tag;
                            this.colors.Children.Add(tb);
                        }

                        // The rebuild cleared the old selector, so the highlight is recreated for
                        // the current selection.
                        if (m_selectedIndex >= 0)
                            SelectColorById(m_selectedIndex);
                    }

                    for (int i = 0; i < colors.Count; i++)
                    {
                        m_samples[i].Background = colors[i].RgbColor.ToBrush();
                    }
                }
            }
        }

        /// <summary>
        /// The outline spans both rows of the chosen column and is not hit-testable, so clicks
        /// still reach the swatch and name beneath it; only the chosen name is drawn bold.
        /// </summary>
        private void SelectColorById(int id)
        {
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
                        IsHitTestVisible = false
                    };

                    this.colors.Children.Add(m_selector);
                }

                foreach (TextBlock text in m_names)
                {
                    if (id == (int)text.Tag)
                    {
                        text.FontWeight = FontWeights.Bold;
                    }
                    else
                    {
                        text.FontWeight = FontWeights.Normal;
                    }
                }

                m_selector.SetValue(Grid.RowProperty, 0);
                m_selector.SetValue(Grid.RowSpanProperty, 2);
                m_selector.SetValue(Grid.ColumnProperty, id);
            }
        }

        private void OnToggleSaturationClick(object sender, RoutedEventArgs e)
        {
            this.wheel.AllowSaturationEdit = (sender as System.Windows.Controls.Primitives.ToggleButton).IsChecked.Value;
        }

        private void OnColorCompareSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateColorCompareValues();
        }

        /// <summary>
        /// OK and Cancel only raise events; whoever hosts the control decides what to do with the
        /// palette.
        /// </summary>
        private void OnButtonOKClick(object sender, RoutedEventArgs e)
        {
            if (OnOK != null)
            {
                OnOK(this, new EventArgs());
            }
        }

        private void OnButtonCancelClick(object sender, RoutedEventArgs e)
        {
            if (OnCancel != null)
            {
                OnCancel(this, new EventArgs());
            }
        }
    }
}
