/*
 * A WPF user control that imitates an instrument LCD. Each mode is a dependency property whose
 * static change callback rewrites the text or visibility of named labels. The coating value and
 * the environment readings are plain string properties with no callback. A callback runs only when
 * a value really changes, so the defaults (FE on, CSEnum.None, THDEnum.TH, Mode.StaticOFF, um)
 * never trigger one, and the labels start in whatever state the markup gives them. The callbacks
 * write to labels created by InitializeComponent in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace BL3675
{
    /// <summary>
    /// MyLCD.xaml 的交互逻辑
    /// </summary>
    public partial class MyLCD : UserControl
    {
        #region "Control Mode"
        /// <summary>
        /// 是否-显示FE标识
        /// </summary>
        public static DependencyProperty IsShowFeProperty = DependencyProperty.Register("IsShowFe", typeof(bool), typeof(MyLCD), new PropertyMetadata(true, new PropertyChangedCallback(IsShowFePropertyCallBack)));
        public bool IsShowFe
        {
            get { return (bool)GetValue(IsShowFeProperty); }
            set { SetValue(IsShowFeProperty, value); }
        }

        /// <summary>
        /// Turns the flag into one of two label texts, so the FE label never goes blank this way.
        /// For example, IsShowFe = false gives "NFE", and setting it back to true gives "FE".
        /// Because the default is true, the first visible change happens only when the flag is
        /// first set to false.
        /// </summary>
        private static void IsShowFePropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MyLCD obj = d as MyLCD;
            if ((bool)e.NewValue)
                obj.lblFE.Content = "FE";
            else
                obj.lblFE.Content = "NFE";
        }
        #endregion

        #region "CSMode"
        /// <summary>
        /// C:S模式
        /// </summary>
        public static DependencyProperty CSModeProperty = DependencyProperty.Register("CSMode", typeof(CSEnum), typeof(MyLCD), new PropertyMetadata(CSEnum.None, new PropertyChangedCallback(CSModePropertyCallBack)));
        public CSEnum CSMode
        {
            get { return (CSEnum)GetValue(CSModeProperty); }
            set { SetValue(CSModeProperty, value); }
        }

        private static void CSModePropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // 传递过来的值不一样的时候才需要更新
            if (e.NewValue != e.OldValue)
            {
                MyLCD obj = d as MyLCD;
                // Each of the three listed CSEnum values maps to its own text, and None clears the
                // label to an empty string. Any value not listed in the switch leaves the previous
                // text in place.
                switch ((CSEnum)e.NewValue)
                {
                    case CSEnum.C:
                        obj.lblCS.Content = "C";
                        break;
                    case CSEnum.S:
                        obj.lblCS.Content = "S";
                        break;
                    case CSEnum.None:
                        obj.lblCS.Content = "";
                        break;
                }
            }
        }
        #endregion

        #region "THDMode"
        /// <summary>
        /// THDMode
        /// </summary>
        public static DependencyProperty THDModeProperty = DependencyProperty.Register("THDMode", typeof(THDEnum), typeof(MyLCD), new PropertyMetadata(THDEnum.TH, new PropertyChangedCallback(THDModePropertyCallBack)));
        public THDEnum THDMode
        {
            get { return (THDEnum)GetValue(THDModeProperty); }
            set { SetValue(THDModeProperty, value); }
        }

        private static void THDModePropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // 传递过来的值不一样的时候才需要更新
            if (e.NewValue != e.OldValue)
            {
                MyLCD obj = d as MyLCD;
                // Each name label and its value label always change together as a pair.
                // Temperature shows in every listed mode except None, humidity only in TH and dew
                // point only in TD, so at most two readings appear at once. For example, going
                // from TH to TD hides lblHum/lblHumValue and shows lblDew/lblDewValue. Hidden,
                // unlike Collapsed, keeps each label's layout space, so the visible labels do not
                // shift.
                switch ((THDEnum)e.NewValue)
                {
                    case THDEnum.None:
                        obj.lblTemp.Visibility = System.Windows.Visibility.Hidden;
                        obj.lblTempValue.Visibility = System.Windows.Visibility.Hidden;
                        obj.lblHum.Visibility = System.Windows.Visibility.Hidden;
                        obj.lblHumValue.Visibility = System.Windows.Visibility.Hidden;
                        obj.lblDew.Visibility = System.Windows.Visibility.Hidden;
                        obj.lblDewValue.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case THDEnum.T:
                        obj.lblTemp.Visibility = System.Windows.Visibility.Visible;
                        obj.lblTempValue.Visibility = System.Windows.Visibility.Visible;
                        obj.lblHum.Visibility = System.Windows.Visibility.Hidden;
                        obj.lblHumValue.Visibility = System.Windows.Visibility.Hidden;
                        obj.lblDew.Visibility = System.Windows.Visibility.Hidden;
                        obj.lblDewValue.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case THDEnum.TH:
                        obj.lblTemp.Visibility = System.Windows.Visibility.Visible;
                        obj.lblTempValue.Visibility = System.Windows.Visibility.Visible;
                        obj.lblHum.Visibility = System.Windows.Visibility.Visible;
                        obj.lblHumValue.Visibility = System.Windows.Visibility.Visible;
                        obj.lblDew.Visibility = System.Windows.Visibility.Hidden;
                        obj.lblDewValue.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case THDEnum.TD:
                        obj.lblTemp.Visibility = System.Windows.Visibility.Visible;
                        obj.lblTempValue.Visibility = System.Windows.Visibility.Visible;
                        obj.lblHum.Visibility = System.Windows.Visibility.Hidden;
                        obj.lblHumValue.Visibility = System.Windows.Visibility.Hidden;
                        obj.lblDew.Visibility = System.Windows.Visibility.Visible;
                        obj.lblDewValue.Visibility = System.Windows.Visibility.Visible;
                        break;
                }
            }
        }
        #endregion

        #region "MeterMode"
        /// <summary>
        /// MeterMode
        /// </summary>
        public static DependencyProperty MeterModeProperty = DependencyProperty.Register("MeterMode", typeof(Mode), typeof(MyLCD), new PropertyMetadata(Mode.StaticOFF, new PropertyChangedCallback(MeterModePropertyCallBack)));
        public Mode MeterMode
        {
            get { return (Mode)GetValue(MeterModeProperty); }
            set { SetValue(MeterModeProperty, value); }
        }

        private static void MeterModePropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // 传递过来的值不一样的时候才需要更新
            if (e.NewValue != e.OldValue)
            {
                // Any mode but StaticOFF shows the group mark; StaticOFF hides it.
                if ((Mode)e.NewValue != Mode.StaticOFF)
                {
                    MyLCD obj = d as MyLCD;
                    // Both branches clear the group label's text, so only its visibility depends
                    // on the mode.
                    obj.lblGroup.Content = "";
                    obj.lblGroup.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    MyLCD obj = d as MyLCD;
                    obj.lblGroup.Content = "";
                    obj.lblGroup.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }
        #endregion

        #region "Coating Value and environmental parameter"
        /// <summary>
        /// None of these four string properties has a change callback. The control stores the text
        /// as given, without parsing, checking or converting units. The defaults show that the unit
        /// symbol is part of the string itself, such as "0°C" and "0%".
        /// </summary>
        public static DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(MyLCD), new PropertyMetadata("0.0"));
        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Temp and Dew share the same default text, "0°C", but each has its own property.
        /// </summary>
        public static DependencyProperty TempProperty = DependencyProperty.Register("Temp", typeof(string), typeof(MyLCD), new PropertyMetadata("0°C"));
        public string Temp
        {
            get { return (string)GetValue(TempProperty); }
            set { SetValue(TempProperty, value); }
        }

        public static DependencyProperty HumProperty = DependencyProperty.Register("Hum", typeof(string), typeof(MyLCD), new PropertyMetadata("0%"));
        public string Hum
        {
            get { return (string)GetValue(HumProperty); }
            set { SetValue(HumProperty, value); }
        }

        public static DependencyProperty DewProperty = DependencyProperty.Register("Dew", typeof(string), typeof(MyLCD), new PropertyMetadata("0°C"));
        public string Dew
        {
            get { return (string)GetValue(DewProperty); }
            set { SetValue(DewProperty, value); }
        }
        #endregion

        #region "coating thickness unit and temperature unit"
        /// <summary>
        /// Exposes the unit as a ThicknessEnum value. The callback below is what puts it on screen.
        /// </summary>
        public ThicknessEnum ThickUnit
        {
            get { return (ThicknessEnum)GetValue(ThickUnitProperty); }
            set { SetValue(ThickUnitProperty, value); }
        }

        public static DependencyProperty ThickUnitProperty =
            DependencyProperty.Register("ThickUnit", typeof(ThicknessEnum), typeof(MyLCD), new PropertyMetadata(ThicknessEnum.um, new PropertyChangedCallback(ThickUnitPropertyCallBack)));

        private static void ThickUnitPropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // 传递过来的值不一样的时候才需要更新
            if (e.NewValue != e.OldValue)
            {
                MyLCD td = d as MyLCD;
                // The unit label shows the enum member's own name. For example, ThicknessEnum.um
                // becomes "um", so renaming a member changes the displayed text.
                td.lblunit.Content = ((ThicknessEnum)e.NewValue).ToString();
            }
        }
        #endregion

        public MyLCD()
        {
            // Builds the visual tree and creates lblFE, lblCS, lblGroup, lblunit and the
            // temperature, humidity and dew labels. Every callback above writes to these labels.
            InitializeComponent();
        }
    }
}
