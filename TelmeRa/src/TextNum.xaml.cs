/*
 * A numeric text box with step buttons that keeps a float Num between MinNum and MaxNum and shows
 * it with an optional format string and unit. Num, Unit, MaxNum, MinNum, Size and format are
 * dependency properties. Changes to Num or Unit rewrite the text, changes to the bounds pull Num
 * back inside them, and numChange fires when Num changes. The buttons step Num by Size and clamp
 * at the bounds, while typed text is filtered key by key and committed to Num only when the box
 * loses focus. A first click selects all the text by focusing the box and swallowing the click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
namespace TelmeRa
{
    /// <summary>
    /// TextNum.xaml 的交互逻辑
    /// </summary>
    public partial class TextNum : UserControl, IDisposable
    {
        /// <summary>
        /// Signature of numChange; it carries no arguments, so handlers read Num themselves.
        /// </summary>
        public delegate void NumChange();

        private bool m_disposed = false;

        #region 公有属性
        public float Num
        {
            get { return (float)this.GetValue(NumProperty); }
            set { this.SetValue(NumProperty, value); }
        }

        //隐藏增加，减小按钮
        public void  SetButtonNonVisible()
        {
            // The buttons sit in an Auto-width column, so fixing btnGrid at 1 pixel gives the text
            // box almost the whole width.
            this.btnGrid.Width =1;
        }
        #region Num 依赖属性
        // 声明为依赖属性
        public static readonly DependencyProperty NumProperty = DependencyProperty.Register(
      "Num",
      typeof(float),
      typeof(TextNum),
      new UIPropertyMetadata(new PropertyChangedCallback(TextNum.NumCallBack)));

        /// <summary>
        /// Raised from NumCallBack after the text is updated, for Num changes only and not for Unit
        /// changes.
        /// </summary>
        public event NumChange numChange;

        /// <summary>
        /// 依赖属性改变的静态回调函数
        /// </summary>
        private static void NumCallBack(
      DependencyObject d,
      DependencyPropertyChangedEventArgs e)
        {
            // 只有值发生变化才执行修改
            if (e.NewValue != e.OldValue)
            {
                // d 表示该属性所属的 dependencyObject
                // e.NewValue 表示依赖属性的新值
                TextNum txt = d as TextNum;

                // Without a unit the text is just Num formatted with format. With a unit, a space
                // and the unit follow, so 36.5 with format "0.0" and unit "°C" shows "36.5 °C".
                if (txt.Unit == null)
                {
                    txt.textNum.Text = txt.Num.ToString(txt.format);
                    

                    // NumCallBack also serves UnitProperty, so this check keeps a unit change from
                    // raising numChange.
                    if (e.Property != UnitProperty)
                    {
                        if (txt.numChange != null)
                        {
                            txt.numChange.Invoke();
                        }
                     
                    }
                }
                else
                {
                    txt.textNum.Text = txt.Num.ToString(txt.format) + " " + txt.Unit;
                    if (e.Property != UnitProperty)
                    {
                        if (txt.numChange != null)
                        {
                            txt.numChange.Invoke();
                        }
                    }
                }
            }
        }
        #endregion




        public string Unit
        {
            get { return (string)this.GetValue(UnitProperty); }
            set { this.SetValue(UnitProperty, value); }
        }

      
        #region Unit 依赖属性
        // 声明为依赖属性
        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register(
      "Unit",
      typeof(string),
      typeof(TextNum),
      new UIPropertyMetadata(new PropertyChangedCallback(TextNum.NumCallBack)));
        #endregion

       
        public float MaxNum
        {
            get { return (float)this.GetValue(MaxNumProperty); }
            set
            {
                this.SetValue(MaxNumProperty, value);
            }
        }

        #region MaxNum 依赖属性
        // 声明为依赖属性
        public static readonly DependencyProperty MaxNumProperty = DependencyProperty.Register(
      "MaxNum",
      typeof(float),
      typeof(TextNum),
       new UIPropertyMetadata(new PropertyChangedCallback(TextNum.MaxCallBack)));

        /// <summary>
        /// 依赖属性改变的静态回调函数
        /// </summary>
        private static void MaxCallBack(
      DependencyObject d,
      DependencyPropertyChangedEventArgs e)
        {
            // 只有值发生变化才执行修改
            if (e.NewValue != e.OldValue)
            {
                // d 表示该属性所属的 dependencyObject
                // e.NewValue 表示依赖属性的新值
                TextNum txt = d as TextNum;
                // Lowering MaxNum below the current value pulls Num down to it: with Num 120,
                // setting MaxNum to 100 makes Num 100. That assignment in turn refreshes the text
                // and raises numChange.
                if (txt.Num > txt.MaxNum)
                {
                    txt.Num = txt.MaxNum;
                }
            }
        }
        #endregion

        public float MinNum
        {
            get { return (float)this.GetValue(MinNumProperty); }
            set
            {
                this.SetValue(MinNumProperty, value);
            }
        }

        #region MinNum 依赖属性
        // 声明为依赖属性
        public static readonly DependencyProperty MinNumProperty = DependencyProperty.Register(
      "MinNum",
      typeof(float),
      typeof(TextNum),
       new UIPropertyMetadata(new PropertyChangedCallback(TextNum.MinCallBack)));

        /// <summary>
        /// 依赖属性改变的静态回调函数
        /// </summary>
        private static void MinCallBack(
      DependencyObject d,
      DependencyPropertyChangedEventArgs e)
        {
            // 只有值发生变化才执行修改
            if (e.NewValue != e.OldValue)
            {
                // d 表示该属性所属的 dependencyObject
                // e.NewValue 表示依赖属性的新值
                TextNum txt = d as TextNum;
                // Raising MinNum above the current value lifts Num up to it, with the same text
                // refresh and numChange.
                if (txt.Num < txt.MinNum)
                {
                    txt.Num = txt.MinNum;
                }
            }
        }
        #endregion

        /// <summary>
        /// Step that the add and subtract buttons apply to Num.
        /// </summary>
        public float Size
        {
            get { return (float)this.GetValue(SizeProperty); }
            set { this.SetValue(SizeProperty,value); }
        }

        #region Size 依赖属性
        // 声明为依赖属性
        public static readonly DependencyProperty SizeProperty = DependencyProperty.Register(
      "Size",
      typeof(float),
      typeof(TextNum),
      new UIPropertyMetadata(null));
        #endregion

        /// <summary>
        /// Numeric format string passed to float.ToString wherever Num is displayed.
        /// </summary>
        public string format
        {
            get { return (string)this.GetValue(formatProperty); }
            set { this.SetValue(formatProperty, value); }
        }

        #region format 依赖属性
        // 声明为依赖属性
        public static readonly DependencyProperty formatProperty = DependencyProperty.Register(
      "format",
      typeof(string),
      typeof(TextNum),
      new UIPropertyMetadata(null));
        #endregion

        #endregion 

        #region 方法

        /// <summary>
        /// 加法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void btnAdd_Click_1(object sender, RoutedEventArgs e)
        {
            // If the text does not parse, for example because it ends with the unit, the step
            // starts from Num.
            double num = 0;
            //当text不为数字的时候,返回num
            if (!double.TryParse(textNum.Text, out num))
            {
                num = this.Num;
            }
            else
            {
                num = (float)num > MaxNum ? MaxNum : (float)num;
                num = num < MinNum ? MinNum : num;
            }


            // Steps up by Size but never past MaxNum. With Num 4998, Size 5 and MaxNum 5000, the
            // sum 5003 is capped to 5000.
            if (num + Size > MaxNum)
            {
                num = MaxNum;
            }
            else
            {
                num = num+Size;
            }

            // Assigning Num runs NumCallBack, which rewrites the text and raises numChange.
            this.Num = (float)num;
        }

        /// <summary>
        /// 减法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSub_Click_1(object sender, RoutedEventArgs e)
        {
            double num = 0;
            //当text不为数字的时候,返回num
            if (!double.TryParse(textNum.Text, out num))
            {
                num = this.Num;
            }
            else
            {
                num = (float)num > MaxNum ? MaxNum : (float)num;
                num = num < MinNum ? MinNum : num;
               
            }

            // Steps down but never below MinNum. With Num -272, Size 5 and MinNum -274, the result
            // -277 is floored to -274.
            if (num - Size < MinNum) 
            {
                num = MinNum;
            }
            else 
            {
                num = num - Size;
            }
            this.Num = (float)num;
        }

        private void UserControl_Loaded_1(object sender, RoutedEventArgs e)
        {
           
        }

        /// <summary>
        /// 事件前验证
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textNum_KeyDown(object sender, KeyEventArgs e)
        {
            //将派发过来的SENDER强制类型转换
            TextBox tex = sender as TextBox;
            // Enter moves focus onto the add button, so the box loses focus and textNum_LostFocus
            // commits the typed value; the key itself is swallowed.
            if (e.Key == Key.Return)
            {
                this.btnAdd.Focus();
                e.Handled = true;
                return;
            }
            
            // Keypad digits, decimal point and minus are let through, but a second "." or "-" is
            // rejected by checking whether the text already holds one. Any key outside the
            // accepted groups is marked handled and never reaches the text.
            if(( e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||e.Key == Key.Decimal || e.Key == Key.Subtract)
            {
                //控制文本框只输入一个小数点
                if (tex.Text.Contains(".") && e.Key == Key.Decimal)
                {
                    //标记事件处理完成，不冒泡
                    e.Handled = true;
                } //控制文本框只输入一个负号
                else if (tex.Text.Contains("-") && e.Key == Key.Subtract)
                {
                    //标记事件处理完成，不冒泡
                    e.Handled = true;
                }//输入的是数字 可以输入 
                else
                {
                    e.Handled = false;
                }
            }
            else if(((e.Key >= Key.D0 && e.Key <= Key.D9) || e.Key==Key.OemPeriod || e.Key==Key.OemMinus) && e.KeyboardDevice.Modifiers !=ModifierKeys.Shift)
            {           
               // Top-row digits, period and minus are accepted only when Shift is not the
               // modifier, since Shift turns those keys into other characters. The same one "."
               // and one "-" rule applies.
               if (tex.Text.Contains(".") && e.Key == Key.OemPeriod)
               {
                   //标记事件处理完成，不冒泡
                   e.Handled = true;
               } //控制文本框只输入一个负号
               else if (tex.Text.Contains("-") && e.Key == Key.OemMinus)
               {
                   //标记事件处理完成，不冒泡
                   e.Handled = true;
               }//输入的是数字 可以输入                
                else
                {
                    e.Handled = false;
                }
            }          
            else
            {
                //禁止事件 不让其他字符进入文本框 
                e.Handled = true;
            }
        }

        private void textNum_TextChanged(object sender, TextChangedEventArgs e)
        {
           
        }

        private void textNum_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            // Re-attaches the click handler that GotFocus removed, so the next click into the
            // unfocused box again selects all the text.
            txt.PreviewMouseDown += textNum_PreviewMouseDown;
            double num = 0;
            if (!string.IsNullOrEmpty(Unit))
            {
                // The unit is stripped before parsing so that text such as "36.5 °C" can be read
                // as a number.
                textNum.Text = textNum.Text.Replace(Unit,""); 
            }
            
            //当text不为数字的时候,返回num
            if (!double.TryParse(textNum.Text, out num))
            {
                // Unparseable text reverts to the current Num.
                num = this.Num;
            }
            else
            {
                // Parsed values are clamped into range. With MaxNum 5000, typing 6000 commits
                // 5000; with MinNum -274, typing -300 commits -274.
                num = (float)num > MaxNum ? MaxNum : (float)num;
                num = num < MinNum ? MinNum : num;
               
            }
            this.Num = (float)num;
            // Rewritten here too because NumCallBack fires only when Num actually changes, so
            // retyped or invalid text would otherwise stay on screen. As in NumCallBack, a space
            // separates the unit from the number.
            txt.Text =  this.Num.ToString(format) + (Unit == null ? "" : " " + Unit);
        }

    
        private void textNum_GotFocus(object sender, RoutedEventArgs e)
        {
           
            // The PreviewMouseDown handler below keeps the focusing click from collapsing this
            // selection.
            textNum.SelectAll();

            // Detached while focused so later clicks place the caret normally.
            textNum.PreviewMouseDown -= textNum_PreviewMouseDown;
        }

        private void textNum_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox box = sender as TextBox;
            // Focuses the box and marks the press handled, so the mouse cannot undo the SelectAll
            // done in textNum_GotFocus.
            box.Focus();
            e.Handled = true;
        }

        #region IDispose接口
        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running, since Dispose(true) has already run.
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            // m_disposed makes repeated calls do nothing.
            if (!m_disposed)
            {
                if (disposing)
                {
                }

                m_disposed = true;
            }
        }

        //析构函数
        ~TextNum()
        {
            // The finalizer path passes false, so the disposing branch is not entered.
            Dispose(false);
        }

        #endregion

        #endregion

        #region TextNum 构造函数
        public TextNum()
        {
            InitializeComponent();
            // Default range, with MaxNum set first. Num still holds its default 0, so neither
            // bound callback changes it.
            MaxNum = 5000;
            MinNum = -274;  
        }
        #endregion

    }
}
