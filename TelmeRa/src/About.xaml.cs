/*
 * The About window: shows the program's name and the version of its assembly.
 */
using System.Reflection;
using System.Windows;

namespace TelmeRa
{
    /// <summary>
    /// About.xaml 的交互逻辑
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            lblName.Text = name.Name;
            lblVersion.Text = name.Version.ToString();
        }
    }
}
