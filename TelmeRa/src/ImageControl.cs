/*
 * A bindable entry for one image, holding its index, file name, path and icon bitmap. Each setter
 * stores its value and then raises PropertyChanged with its own property name, so bound views
 * refresh straight away.
 */
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace TelmeRa
{
    public class ImageControl : INotifyPropertyChanged
    {

        int _index;
        string _filename;
        string _path;
        BitmapSource _ico;
        public int Index
        {
            get { return _index; }
            set
            {
                _index = value;
                this.notifyPropertyChanged("Index");
            }
        }

        public string FileName
        {
            get { return _filename; }
            set
            {
                _filename = value;
                this.notifyPropertyChanged("FileName");
            }
        }

        public string Path
        {
            get { return _path; }
            set
            {
                _path = value;
                this.notifyPropertyChanged("Path");
            }
        }

        public BitmapSource Ico
        {
            get { return _ico; }
            set
            {
                _ico = value;
                this.notifyPropertyChanged("Ico");
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

       

        /// <summary>
        /// Subscribers are called only when some are attached. The string passed in must match a
        /// property name exactly, or bindings on that property will not update.
        /// </summary>
        public void notifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
