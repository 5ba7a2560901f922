/*
 * Two namespaces that files import but take no name from (ExcelWriter.cs, PageMain.xaml.cs).
 */
namespace WPFDesigner.CoverDet.Model
{
}

namespace TelmeRa.Parameter
{
}
