/*
 * Code-behind for a save prompt. The first border sets DialogResult to true, which closes a modal
 * window. The second border and the close button only close it, so ShowDialog returns false.
 * Unlike the quit prompt, this window has no drag handling.
 */
using System.Windows;
using System.Windows.Input;
namespace TelmeRa
{
    /// <summary>
    /// SaveWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SaveWindow : System.Windows.Window
    {
        public SaveWindow()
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
    }
}
