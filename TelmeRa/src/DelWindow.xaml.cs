/*
 * A confirmation dialog that shows the text bound to TipText and returns the user's answer through
 * DialogResult. Yes sets it to true, which closes the window. The close button and no close the
 * window without a result. Dragging the title label moves the window.
 */
using System.Windows;

namespace TelmeRa
{
    public partial class DelWindow : Window
    {
        public DelWindow()
        {
            InitializeComponent();

        }

        public string TipText
        {
            get { return (string)GetValue(TipTextProperty); }
            set { SetValue(TipTextProperty, value); }
        }

        /// <summary>
        /// TipText starts as an empty string until the caller sets it or a binding supplies it.
        /// </summary>
        public static readonly DependencyProperty TipTextProperty =
           DependencyProperty.Register("TipText", typeof(string), typeof(DelWindow), new UIPropertyMetadata(""));

        private void btnSetClose_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Yes_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A caller using ShowDialog gets true only through this handler.
            DialogResult = true;
        }

        private void No_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Close();
        }

        private void lblTile_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            // DragMove needs the left mouse button held down, which is true inside this handler.
            this.DragMove();

        }
    }
}
