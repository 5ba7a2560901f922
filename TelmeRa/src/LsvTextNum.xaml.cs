/*
 * Numeric input box with step buttons. Num is kept between MinNum and MaxNum and shown in the text
 * box formatted with format and followed by Unit. Each change to Num or Unit raises numChange. The
 * add and subtract buttons, the Return key and losing focus all parse and clamp the typed text
 * before assigning Num, whose callback redraws the text. The key handler limits typing to digits,
 * one period and one minus sign, and the mouse and focus handlers make a first click select the
 * whole text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace TelmeRa
{
    /// <summary>
    /// LsvTextNum.xaml 的交互逻辑
    /// </summary>
    public partial class LsvTextNum : UserControl,IDisposable, System.ComponentModel.INotifyPropertyChanged
    {
        public delegate void NumChange(object sender);
        public event NumChange numChange;

        public LsvTextNum()
        {
            InitializeComponent();
        }

        //当前状态是否被选择
        public bool IsSelect
        {
            get { return (bool)GetValue(IsSelectProperty); }
            set
            {
                // Bindings set IsSelect through SetValue directly, so this extra PropertyChanged
                // fires only when code uses the setter.
                SetValue(IsSelectProperty, value);
                notifyPropertyChanged("IsSelect");
            }
        }
        public static readonly DependencyProperty IsSelectProperty =
            DependencyProperty.Register("IsSelect", typeof(bool), typeof(LsvTextNum),
          new UIPropertyMetadata(null));

        //选中的数字
        public float Num
        {
            get { return (float)GetValue(NumProperty); }
            set
            {
                SetValue(NumProperty, value);
            }
        }
        /// <summary>
        /// No default value is given, so Num starts at 0, as do MaxNum, MinNum and Size. Until
        /// MaxNum is set, every clamp below pins Num at 0.
        /// </summary>
        public static readonly DependencyProperty NumProperty =
            DependencyProperty.Register("Num", typeof(float), typeof(LsvTextNum),
          new UIPropertyMetadata(new PropertyChangedCallback(NumCallBack)));
        private static void NumCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == e.OldValue)
                return;
            LsvTextNum textNum = d as LsvTextNum;
            // numChange handlers read the row's bound values, so a bound Num reaches its source first.
            BindingExpression binding = textNum.GetBindingExpression(NumProperty);
            // Num and Unit share this callback; the e.Property check keeps a Unit change from
            // pushing Num's binding.
            if (binding != null && e.Property == NumProperty)
            {
                binding.UpdateSource();
            }
            // Both branches set the text and raise numChange; a null Unit only drops the suffix.
            // Example: Num 3.14159, format "0.00" and Unit "m" give "3.14m".
            if (textNum.Unit == null)
            {
                textNum.textNum.Text = textNum.Num.ToString(textNum.format);
                if (textNum.numChange != null)
                    textNum.numChange(textNum);
            }
            else
            {
                textNum.textNum.Text = textNum.Num.ToString(textNum.format) + textNum.Unit;
                if (textNum.numChange != null)
                    textNum.numChange(textNum);
            }
        }

        //后缀单位 显示
        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set
            {
                SetValue(UnitProperty, value);
            }
        }
        /// <summary>
        /// A Unit change runs NumCallBack too, so it redraws the text and raises numChange even
        /// though Num is unchanged.
        /// </summary>
        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register("Unit", typeof(string), typeof(LsvTextNum),
          new UIPropertyMetadata(new PropertyChangedCallback(NumCallBack)));

        //最大值
        public float MaxNum
        {
            get { return (float)GetValue(MaxNumProperty); }
            set
            {
                SetValue(MaxNumProperty, value);
            }
        }
        public static readonly DependencyProperty MaxNumProperty =
            DependencyProperty.Register("MaxNum", typeof(float), typeof(LsvTextNum),
          new UIPropertyMetadata(new PropertyChangedCallback(MaxCallBack)));
        /// <summary>
        /// Lowering MaxNum below the current Num clamps Num, which runs NumCallBack and raises
        /// numChange: with Num 80 and MaxNum set to 50, Num becomes 50.
        /// </summary>
        private static void MaxCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == e.OldValue)
                return;
            LsvTextNum textNum = d as LsvTextNum;
            if (textNum.Num > textNum.MaxNum)
                textNum.Num = textNum.MaxNum;
        }

        //最小值
        public float MinNum
        {
            get { return (float)GetValue(MinNumProperty); }
            set
            {
                SetValue(MinNumProperty, value);
            }
        }
        public static readonly DependencyProperty MinNumProperty =
            DependencyProperty.Register("MinNum", typeof(float), typeof(LsvTextNum),
          new UIPropertyMetadata(new PropertyChangedCallback(MinCallBack)));
        /// <summary>
        /// Mirror of MaxCallBack: raising MinNum above Num lifts Num to MinNum.
        /// </summary>
        private static void MinCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == e.OldValue)
                return;
            LsvTextNum textNum = d as LsvTextNum;
            if (textNum.Num < textNum.MinNum)
                textNum.Num = textNum.MinNum;
        }

        //步进
        public float Size
        {
            get { return (float)GetValue(SizeProperty); }
            set
            {
                SetValue(SizeProperty, value);
            }
        }
        /// <summary>
        /// Step for the buttons; when unset it is 0, so the buttons then only re-clamp the typed
        /// value.
        /// </summary>
        public static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register("Size", typeof(float), typeof(LsvTextNum),
          new UIPropertyMetadata(null));

        public string format
        {
            get { return (string)GetValue(formatProperty); }
            set
            {
                SetValue(formatProperty, value);
            }
        }
        public static readonly DependencyProperty formatProperty =
            DependencyProperty.Register("format", typeof(string), typeof(LsvTextNum),
          new UIPropertyMetadata("0.00",new PropertyChangedCallback(formatCallback)));

        /// <summary>
        /// Redraws the text on a format change without raising numChange or updating Num's binding.
        /// </summary>
        private static void formatCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LsvTextNum textNum = d as LsvTextNum;
            if(e.NewValue!= e.OldValue)
            {
                textNum.textNum.Text = textNum.Num.ToString(textNum.format) + textNum.Unit;
            }
        }
        //
        //mouse事件
        //
        private void btnAdd_Click_1(object sender, RoutedEventArgs e)
        {
            // The typed text is parsed first, so an edit not yet committed becomes the base for
            // the step. When Unit is set, the text carries the suffix and fails to parse, so the
            // step starts from the current Num.
            double tem = 0;
            if (!double.TryParse(textNum.Text, out tem))
            {
                Num = Num;
            }
            else
            {
                // Num is clamped to MaxNum first and MinNum second, so if MinNum exceeds MaxNum
                // the result is MinNum. Each assignment that changes Num runs NumCallBack, so one
                // click can raise numChange several times.
                Num = (float)tem > MaxNum ? MaxNum : (float)tem;
                Num = Num < MinNum ? MinNum : Num;
            }
            // The step is capped at MaxNum: text 9.5, Size 1 and MaxNum 10 give 10 rather than
            // 10.5.
            if (Num + Size >  MaxNum)
                Num = MaxNum;
            else
                Num += Size;
        }

        private void btnSub_Click_1(object sender, RoutedEventArgs e)
        {
            double tem = 0;
            if (!double.TryParse(textNum.Text, out tem))
            {
                Num = Num;
            }
            else
            {
                Num = (float)tem > MaxNum ? MaxNum : (float)tem;
                Num = Num < MinNum ? MinNum : Num;
            }
            // Same as adding, with the floor at MinNum: Num 0.5, Size 1 and MinNum 0 give 0.
            if (Num - Size < MinNum)
                Num = MinNum;
            else
                Num -= Size;
        }
        private void UserControl_Loaded_1(object sender, RoutedEventArgs e)
        {
        }
        private void textNum_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox box = sender as TextBox;
            // Return commits the text the same way losing focus does; the key then also falls
            // through to the final branch below and is marked handled.
            if(e.Key == Key.Return )
            {
                double tem = 0;
                if (!double.TryParse(textNum.Text, out tem))
                {
                    Num = Num;
                }
                else
                {
                    Num = (float)tem > MaxNum ? MaxNum : (float)tem;
                    Num = Num < MinNum ? MinNum : Num;
                }
                box.Text = Num.ToString(format) + Unit;
            }
            //输入键盘0-9数字
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 || e.Key == Key.Decimal) || e.Key == Key.Subtract)
            {
                // The period and minus checks look at the whole text, not the selection, so with
                // "12.00" fully selected a period key is still blocked.
                if (box.Text.Contains(".") && e.Key == Key.Decimal)
                {
                    e.Handled = true;
                }
                else if (box.Text.Contains("-") && e.Key == Key.Subtract)
                {
                    e.Handled = true;
                }
                else
                    e.Handled = false;
            }
            else if ((e.Key >= Key.D0 && e.Key <= Key.D9 || e.Key == Key.OemPeriod || e.Key == Key.OemMinus) && e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
            {
                // This branch handles top-row digits, period and minus pressed without Shift, and
                // applies the same one-period, one-minus rule.
                if (box.Text.Contains(".") && e.Key == Key.OemPeriod)
                {
                    e.Handled = true;
                }
                else if (box.Text.Contains("-") && e.Key == Key.OemMinus)
                {
                    e.Handled = true;
                }
                else
                    e.Handled = false;
            }
            else
            {
                // Every other key is marked handled, including letters and editing keys such as
                // Backspace if they reach this handler.
                e.Handled = true;
            }
        }

        private void textNum_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        //文本内容改变
        public void textNum_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox box = sender as TextBox;
            // GotFocus removed the click handler; the next click into the box selects all again.
            textNum.PreviewMouseDown += new MouseButtonEventHandler(textNum_PreviewMouseDown);
            double tem = 0;
            if (!string.IsNullOrEmpty(Unit))
            {
                // The Unit suffix is removed before parsing, so text such as "3.14m" parses as
                // 3.14.
                textNum.Text = textNum.Text.Replace(Unit, "");
            }
            if (!double.TryParse(textNum.Text, out tem))
            {
                Num = Num;
            }
            else
            {
                Num = (float)tem > MaxNum ? MaxNum : (float)tem;
                Num = Num < MinNum ? MinNum : Num;
            }
            // The text is rewritten even when Num did not change, so a rejected entry such as
            // "abc" is replaced by the last valid value.
            box.Text = Num.ToString(format) + Unit;
        }
        #region IDisposable 成员

        private bool m_disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected void Dispose(bool disposing)
        {
            // m_disposed makes a second Dispose call do nothing.
            if (!m_disposed)
            {
                if (disposing)
                {

                }
                m_disposed = true;

            }
        }
        ~LsvTextNum()
        {
            Dispose(false);

        }

        #endregion

        private void textNum_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {
        }
        //选中聚焦本身
        private void textNum_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Focusing here and marking the press handled stops the click from placing the caret,
            // so the select-all from GotFocus remains.
            TextBox text = sender as TextBox;
            text.Focus();
            e.Handled = true;
        }
        /// <summary>
        /// 文本获得焦点，全选
        /// </summary>
        private void textNum_GotFocus_1(object sender, RoutedEventArgs e)
        {
            TextBox box = sender as TextBox;
            box.SelectAll();
            // While the box keeps focus, clicks reach the TextBox normally and can place the
            // caret.
            textNum.PreviewMouseDown -= new MouseButtonEventHandler(textNum_PreviewMouseDown);
            
        }

        private void lbl_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            if(e.ClickCount ==2)
            {
            }
        }
        #region PropertyChange属性
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the named property; with no subscribers nothing happens.
        /// </summary>
        public void notifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion
        private void UserControl_MouseLeave_1(object sender, MouseEventArgs e)
        {
        }
    }
}
