/*
 * Modal yes/no dialog. Show builds the window, fills its title and message text blocks and returns
 * the result of ShowDialog: true for Yes, false for No.
 */
using System.Windows;
using System.Windows.Input;

namespace TelmeRa
{
    /// <summary>
    /// MessageBox1.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBox1 : Window
    {
        public MessageBox1()
        {
            InitializeComponent();
        }
        #region Methods
        //静态方法Show
        public static bool? Show(string title, string msg)
        {
            MessageBox1 w = new MessageBox1();
            w.Title = title;
            w.Message = msg;
            return w.ShowDialog();
        }
        /// <summary>
        /// 标题属性
        /// </summary>
        public string Title
        {
            // This Title hides Window.Title, so Show sets lblTitle's text and not the window's own
            // caption.
            get
            {
                return lblTitle.Text;
            }
            set
            {
                lblTitle.Text = value;
            }
        }
        /// <summary>
        /// 内容属性
        /// </summary>
        public string Message
        {
            get
            {
                return lblMsg.Text;
            }
            set
            {
                lblMsg.Text = value;
            }
        }
        #endregion
         private void Yes_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Setting DialogResult requires the window to have been opened with ShowDialog, as
            // Show does; otherwise it throws InvalidOperationException.
            DialogResult = true;
            this.Close();
        }
        private void No_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }
    }
}
