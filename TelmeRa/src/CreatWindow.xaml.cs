/*
 * A yes/no confirmation dialog that shows the text bound to TipText. Choosing yes sets the dialog
 * result to true, while the close button or no only close it, so a ShowDialog caller gets false.
 * Pressing on the title label lets the user drag the borderless window.
 */
using System.Windows;

namespace TelmeRa
{
    /// <summary>
    /// CreatWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CreatWindow : Window
    {
         public CreatWindow()
        {
           InitializeComponent();
        }

        public string TipText
        {
            get { return (string)GetValue(TipTextProperty); }
            set { SetValue(TipTextProperty, value); }
        }

         /// <summary>
         /// Registered as a dependency property so the XAML can bind to it; the default is an empty
         /// string.
         /// </summary>
         public static readonly DependencyProperty TipTextProperty =
            DependencyProperty.Register("TipText", typeof(string), typeof(CreatWindow), new UIPropertyMetadata(""));

        private void btnSetClose_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Yes_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Setting DialogResult closes the window and makes ShowDialog return true, so the
            // window must be opened modally.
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
