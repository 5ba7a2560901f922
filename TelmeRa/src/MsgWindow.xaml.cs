/*
 * Code-behind for a confirmation dialog: Yes sets DialogResult to true, No and the close button
 * only close the window, and dragging the title label moves it.
 */
using System.Windows;
using System.Windows.Input;

namespace TelmeRa
{
   /// <summary>
   /// MsgWindow.xaml 的交互逻辑
   /// </summary>
   public partial class MsgWindow : Window
    {
       
        public MsgWindow()
        {
            InitializeComponent();
           

        }
      

        private void btnSetClose_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Yes_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog also closes it, so ShowDialog
            // returns true.
            this.DialogResult = true;
        }

        private void No_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void lblTile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
