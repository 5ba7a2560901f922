/*
 * Row model for one measurement box in a list. It holds the name, distance, temperatures,
 * emissivity, humidity and reflected temperature, plus the drawn box object and a MonitorDatas
 * store. Most setters raise PropertyChanged under their own name so bound list cells refresh.
 * Index, Type, IrDrawObj, Monitor and MonitorDatas raise nothing, so views bound to them keep the
 * value read when the binding was made.
 */
using System.ComponentModel;

namespace TelmeRa
{
    /// <summary>
    /// 分析框数据类
    /// </summary>
    public class ListViewData : INotifyPropertyChanged
    {
        /// <summary>
        /// String fields start as "" rather than null, so bound text shows blank before the first
        /// update.
        /// </summary>
        private string name = "";
        #region 测温框属性
        /// <summary>
        /// 测温框名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                // The name passed must equal the property name exactly; a mismatch silently leaves
                // the bound cell stale.
                notifyPropertyChanged("Name");
            }
        }
        /// <summary>
        /// 分析框在列表中的序列
        /// </summary>
        private int index = 0;
        /// <summary>
        /// Setting Index raises no PropertyChanged, so a cell already bound to it keeps the old
        /// number.
        /// </summary>
        public int Index
        {
            get { return index; }
            set
            {
                index = value;
            }
        }
        /// <summary>
        /// 测温框类型
        /// </summary>
        private int type = 0;
        /// <summary>
        /// Like Index, changes to Type raise no PropertyChanged.
        /// </summary>
        public int Type
        {
            get { return type; }
            set
            {
                type = value;
            }
        }
        /// <summary>
        /// 测温框与镜头的距离
        /// </summary>
        private float distNum = 0;
        /// <summary>
        /// DistNum and DistNumUnit are separate from the Distance string; setting one does not
        /// update the others.
        /// </summary>
        public float DistNum
        {
            get { return distNum; }
            set
            {
                distNum = value;
                notifyPropertyChanged("DistNum");
            }
        }
        private string distNumUnit = "";
        public string DistNumUnit
        {
            get { return distNumUnit; }
            set
            {
                distNumUnit = value;
                notifyPropertyChanged("DistNumUnit");
            }
        }
        /// <summary>
        /// 测温框距离
        /// </summary>
        private string distance = "";
        /// <summary>
        /// Distance and AvgTemp hold preformatted text, not numbers.
        /// </summary>
        public string Distance
        {
            get { return distance; }
            set
            {
                distance = value;
                notifyPropertyChanged("Distance");
            }
        }
        /// <summary>
        /// 测温框平均温度
        /// </summary>
        private string avgTemp = "";
        public string AvgTemp
        {
            get { return avgTemp; }
            set
            {
                avgTemp = value;
                notifyPropertyChanged("AvgTemp");
            }
        }

        /// <summary>
        /// 反射温度数字
        /// </summary>
        private float refTemp = 0;
        /// <summary>
        /// RefTemp, RefTempUnit and Show_RefTemp are likewise independent: writing the number
        /// leaves Show_RefTemp unchanged until it is set too.
        /// </summary>
        public float RefTemp
        {
            get { return refTemp; }
            set
            {
                refTemp = value;
                notifyPropertyChanged("RefTemp");
            }
        }
        /// <summary>
        /// 反射温度单位
        /// </summary>
        private string refTempUnit = "";
        public string RefTempUnit
        {
            get { return refTempUnit; }
            set
            {
                refTempUnit = value;
                notifyPropertyChanged("RefTempUnit");
            }
        }
        /// <summary>
        /// 反射温度字符串
        /// </summary>
        private string show_refTemp = "";
        public string Show_RefTemp
        {
            get { return show_refTemp; }
            set
            {
                show_refTemp = value;
                notifyPropertyChanged("Show_RefTemp");
            }
        }
        /// <summary>
        /// 测温框环境温度
        /// </summary>
        private string ambient = "";
        public string Ambient
        {
            get { return ambient; }
            set
            {
                ambient = value;
                notifyPropertyChanged("Ambient");
            }
        }
        /// <summary>
        /// 测温框最高温度
        /// </summary>
        private string maxTemp = "";
        /// <summary>
        /// Maximum and minimum temperatures are strings too, so sorting or comparing them compares
        /// text.
        /// </summary>
        public string MaxTemp
        {
            get { return maxTemp; }
            set
            {
                maxTemp = value;
                notifyPropertyChanged("MaxTemp");
            }
        }
        /// <summary>
        /// 测温框最低温度
        /// </summary>
        private string minTemp = "";
        public string MinTemp
        {
            get { return minTemp; }
            set
            {
                minTemp = value;
                notifyPropertyChanged("MinTemp");
            }
        }
        /// <summary>
        /// 测温框发射率
        /// </summary>
        private float emis = 0;
        /// <summary>
        /// Emis is stored as given; no range is enforced here.
        /// </summary>
        public float Emis
        {
            get { return emis; }
            set
            {
                emis = value;
                notifyPropertyChanged("Emis");
            }
        }
        /// <summary>
        /// 湿度
        /// </summary>
        private int humNum = 0;
        /// <summary>
        /// HumNum and Hum are two separate humidity values, one numeric and one text, each
        /// notifying under its own name.
        /// </summary>
        public int HumNum
        {
            get { return humNum; }
            set
            {
                humNum = value;
                notifyPropertyChanged("HumNum");
            }
        }
        /// <summary>
        /// 湿度
        /// </summary>
        private string hum = "";
        public string Hum
        {
            get { return hum; }
            set
            {
                hum = value;
                notifyPropertyChanged("Hum");
            }
        }

        #endregion

        /// <summary>
        /// 检测框控件
        /// </summary>
        private object irDrawObj;
        /// <summary>
        /// 检测框控件
        /// </summary>
        public object IrDrawObj
        {
            // Typed as object, so code reading it must cast it back to whatever drawing control
            // was stored.
            get { return irDrawObj; }
            set { irDrawObj = value; }
        }

        private bool monitor;
        /// <summary>
        /// Monitor is a plain flag; it does not create or clear MonitorDatas.
        /// </summary>
        public bool Monitor
        {
            get { return monitor; }
            set { monitor = value; }
        }

        private MonitorDatas monitorDatas;
        /// <summary>
        /// Null until assigned; this class never creates a MonitorDatas itself.
        /// </summary>
        public MonitorDatas MonitorDatas
        {
            get { return monitorDatas; }
            set { monitorDatas = value; }
        }


        #region PropertyChange属性
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged on every set, even when the new value equals the old one; with no
        /// subscribers it does nothing.
        /// </summary>
        public void notifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
