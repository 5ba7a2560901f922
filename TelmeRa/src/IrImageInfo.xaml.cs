/*
 * User control whose image details are string dependency properties, so XAML bindings and styles
 * can set and observe them. These cover the file name, save date and hour, maximum and minimum
 * temperature and the other measurement fields. Each CLR property only forwards to GetValue or
 * SetValue. WPF bindings call SetValue directly, so logic placed in these setters would be skipped
 * when a value comes from a binding.
 */
using System.Windows;
using System.Windows.Controls;




namespace TelmeRa
{
    /// <summary>
    /// IrImageInfo.xaml 的交互逻辑
    /// </summary>
    public partial class IrImageInfo : UserControl
    {
        /// <summary>
        /// FileName defaults to a fixed placeholder string; every other property here defaults to
        /// null, so those displays stay empty until they are set.
        /// </summary>
        public static readonly DependencyProperty FileNameProperty =
DependencyProperty.Register("FileName", typeof(string), typeof(IrImageInfo), new PropertyMetadata("aaa"));

        /// <summary>
        /// Casting null to string yields null, so reading an unset property returns null rather
        /// than throwing.
        /// </summary>
        public string FileName
        {
            get { return (string)base.GetValue(FileNameProperty); }
            set { base.SetValue(FileNameProperty, value); }
        }
        /// <summary>
        /// The name passed to Register must match the wrapper property's name for XAML to resolve
        /// it.
        /// </summary>
        public static readonly DependencyProperty DataSaveTimeProperty =
DependencyProperty.Register("DataSaveTime", typeof(string), typeof(IrImageInfo), new UIPropertyMetadata(null));

        public string DataSaveTime
        {
            get { return (string)base.GetValue(DataSaveTimeProperty); }
            set { base.SetValue(DataSaveTimeProperty, value); }
        }
        public static readonly DependencyProperty HourSaveTimeProperty =
DependencyProperty.Register("HourSaveTime", typeof(string), typeof(IrImageInfo), new UIPropertyMetadata(null));

        public string HourSaveTime
        {
            get { return (string)base.GetValue(HourSaveTimeProperty); }
            set { base.SetValue(HourSaveTimeProperty, value); }
        }
        /// <summary>
        /// Temperatures are held as already formatted strings; this control does no number
        /// conversion or unit handling.
        /// </summary>
        public static readonly DependencyProperty MaxTempProperty =
DependencyProperty.Register("MaxTemp", typeof(string), typeof(IrImageInfo), new UIPropertyMetadata(null));

        public string MaxTemp
        {
            get { return (string)base.GetValue(MaxTempProperty); }
            set { base.SetValue(MaxTempProperty, value); }
        }
        public static readonly DependencyProperty MinTempProperty =
DependencyProperty.Register("MinTemp", typeof(string), typeof(IrImageInfo), new UIPropertyMetadata(null));

        public string MinTemp
        {
            get { return (string)base.GetValue(MinTempProperty); }
            set { base.SetValue(MinTempProperty, value); }
        }
        /// <summary>
        /// Like the other properties, Emiss is registered as string, so SetValue rejects a value of
        /// any other type with an exception.
        /// </summary>
        public static readonly DependencyProperty EmissProperty =
DependencyProperty.Register("Emiss", typeof(string), typeof(IrImageInfo), new UIPropertyMetadata(null));

        public string Emiss
        {
            get { return (string)base.GetValue(EmissProperty); }
            set { base.SetValue(EmissProperty, value); }
        }
        public static readonly DependencyProperty AmbientProperty =
DependencyProperty.Register("Ambient", typeof(string), typeof(IrImageInfo), new UIPropertyMetadata(null));

        public string Ambient
        {
            get { return (string)base.GetValue(AmbientProperty); }
            set { base.SetValue(AmbientProperty, value); }
        }
        public static readonly DependencyProperty RefProperty =
DependencyProperty.Register("Ref", typeof(string), typeof(IrImageInfo), new UIPropertyMetadata(null));

        public string Ref
        {
            get { return (string)base.GetValue(RefProperty); }
            set { base.SetValue(RefProperty, value); }
        }
        public static readonly DependencyProperty HumdProperty =
DependencyProperty.Register("Humd", typeof(string), typeof(IrImageInfo), new UIPropertyMetadata(null));

        public string Humd
        {
            get { return (string)base.GetValue(HumdProperty); }
            set { base.SetValue(HumdProperty, value); }
        }
        /// <summary>
        /// Distance, like Humd, Ref and Ambient, is display text only and has no change callback.
        /// </summary>
        public static readonly DependencyProperty DistanceProperty =
DependencyProperty.Register("Distance", typeof(string), typeof(IrImageInfo), new UIPropertyMetadata(null));

        public string Distance
        {
            get { return (string)base.GetValue(DistanceProperty); }
            set { base.SetValue(DistanceProperty, value); }
        }

        public IrImageInfo()
        {
            InitializeComponent();
        }
    }
}
