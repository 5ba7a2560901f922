/*
 * Stand-in for the outside colour picker control that the program's XAML names by the assembly
 * and namespace ColorPicker. It is a small working picker: a grid of preset swatches, A/R/G/B
 * sliders and a hex text box, all kept in step with the dependency property SelectedColor, which
 * callers bind to (ElementName bindings on SolidColorBrush.Color) or set from code.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ColorPicker
{
    /// <summary>
    /// Picks one ARGB colour; the choice is in <see cref="SelectedColor"/>.
    /// </summary>
    public partial class ColorPicker : UserControl
    {
        /// <summary>
        /// The preset swatches, eight to a row.
        /// </summary>
        private static readonly Color[] presets =
        {
            Colors.Black, Colors.DimGray, Colors.Gray, Colors.DarkGray, Colors.Silver, Colors.LightGray, Colors.Gainsboro, Colors.White,
            Colors.DarkRed, Colors.Red, Colors.OrangeRed, Colors.Orange, Colors.Gold, Colors.Yellow, Colors.YellowGreen, Colors.Lime,
            Colors.Green, Colors.SeaGreen, Colors.Teal, Colors.Cyan, Colors.DeepSkyBlue, Colors.Blue, Colors.Navy, Colors.Indigo,
            Colors.Purple, Colors.Magenta, Colors.DeepPink, Colors.HotPink, Colors.Brown, Colors.Chocolate, Colors.Tan, Colors.Transparent,
        };

        /// <summary>
        /// True while the sliders and text are being set from SelectedColor, so that their own
        /// change handlers do not write back a half-updated colour.
        /// </summary>
        private bool isSyncing = false;

        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor",
            typeof(Color),
            typeof(ColorPicker),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                new PropertyChangedCallback(SelectedColorChanged)));

        /// <summary>
        /// The colour chosen by the user or set by the caller.
        /// </summary>
        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public ColorPicker()
        {
            InitializeComponent();
            foreach (Color c in presets)
            {
                Button swatch = new Button();
                swatch.Width = 20;
                swatch.Height = 20;
                swatch.Margin = new Thickness(1);
                swatch.Background = new SolidColorBrush(c);
                swatch.ToolTip = c.ToString();
                swatch.Tag = c;
                swatch.Click += swatch_Click;
                palette.Children.Add(swatch);
            }
            ShowColor(SelectedColor);
        }

        private static void SelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ColorPicker)d).ShowColor((Color)e.NewValue);
        }

        /// <summary>
        /// Puts a colour into the sliders, the preview and the hex box.
        /// </summary>
        private void ShowColor(Color c)
        {
            isSyncing = true;
            sliderA.Value = c.A;
            sliderR.Value = c.R;
            sliderG.Value = c.G;
            sliderB.Value = c.B;
            preview.Background = new SolidColorBrush(c);
            txtColor.Text = c.ToString();
            isSyncing = false;
        }

        private void swatch_Click(object sender, RoutedEventArgs e)
        {
            SelectedColor = (Color)((Button)sender).Tag;
        }

        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (isSyncing)
            {
                return;
            }
            SelectedColor = Color.FromArgb((byte)sliderA.Value, (byte)sliderR.Value, (byte)sliderG.Value, (byte)sliderB.Value);
        }

        private void txtColor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ApplyText();
            }
        }

        private void txtColor_LostFocus(object sender, RoutedEventArgs e)
        {
            ApplyText();
        }

        /// <summary>
        /// Takes a typed colour (#AARRGGBB, #RRGGBB or a colour name); text that is no colour
        /// is replaced by the current one.
        /// </summary>
        private void ApplyText()
        {
            try
            {
                SelectedColor = (Color)ColorConverter.ConvertFromString(txtColor.Text.Trim());
            }
            catch (System.Exception)
            {
            }
            ShowColor(SelectedColor);
        }
    }
}
