/*
 * Code-behind for the borderless message window: pressing the title label drags the window, and
 * the X button closes it.
 */
using System.Windows;

namespace TelmeRa
{
    /// <summary>
    /// MsgWindow2.xaml 的交互逻辑
    /// </summary>
    public partial class MsgWindow2 : Window
    {
        public MsgWindow2()
        {
            InitializeComponent();
        }

        private void btnSetClose_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void lblTile_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // With WindowStyle None there is no system title bar, so this is the only way to move
            // the window.
            DragMove();
        }
    }
}
