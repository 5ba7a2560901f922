/*
 * A fixed-content dialog with the same controls: yes returns true from ShowDialog, and the close
 * button and no close it without a result. Dragging the title label moves the window.
 */
using System.Windows;

namespace TelmeRa
{
    public partial class D400Window : Window
    {
        public D400Window()
        {
            InitializeComponent();

        }

        private void btnSetClose_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Yes_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // This only works when the window was shown with ShowDialog.
            DialogResult = true;
        }

        private void No_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
           Close();
        }

        private void lblTile_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            this.DragMove();

        }
       
    }
}
