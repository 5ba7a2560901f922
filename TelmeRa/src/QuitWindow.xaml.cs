/*
 * Code-behind for a yes/no quit prompt. Pressing the first border sets DialogResult to true, which
 * closes a window opened with ShowDialog. The second border and the close button only close the
 * window, so ShowDialog returns false.
 */
using System.Windows;
using System.Windows.Input;
namespace TelmeRa
{
    /// <summary>
    /// QuitWindow.xaml 的交互逻辑
    /// </summary>
    public partial class QuitWindow : System.Windows.Window
    {
        public QuitWindow()
        {
            InitializeComponent();
        }

        private void btnSetClose_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Yes_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DialogResult = true;
        }

        private void No_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void lblTile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held, and this handler runs only when it is pressed.
            this.DragMove();
        }
    }
}
