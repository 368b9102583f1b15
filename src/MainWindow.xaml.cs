/*
 * Connects to one USB HID device whose path contains a fixed vid/pid text, turns its reports into
 * readings on the custom LCD control and rows in a list, and exports that list to Excel, CSV or
 * text files. Raw reports go from usbHID_DataReceived into DataPrase.Enqueue, and the parsed
 * TwoModeData comes back through praseEvent, where every control update is sent through
 * Dispatcher.Invoke. Three static DispatcherTimers drive the device: a 10 s temperature poll, a
 * one-shot request 2 s after connecting, and a 10 s watchdog that ends a batch download when no
 * data arrives. isConnect, IsRealTime and usbHID are shared by the constructor, the WMI plug-in
 * handler, the timers and the buttons. A batch download starts from btnChange_Checked, which stops
 * the poll, and ends when the data handler or the watchdog hides the progress window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Management;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace BL3675
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 变量
        /// <summary>
        /// Gates the console traces only: the detected device count and a hex dump of every
        /// incoming report.
        /// </summary>
        public static bool IsDebug = true;

        /// <summary>
        /// Periodic temperature poll, started in the constructor. btnChange_Checked stops it for a
        /// batch download and btnChange_Unchecked starts it again.
        /// </summary>
        public static DispatcherTimer TempTimer = new DispatcherTimer();

        /// <summary>
        /// One-shot request: its tick sends one temperature command and stops the timer. usbInsert
        /// starts it again so a newly plugged device also gets an early reading.
        /// </summary>
        public static DispatcherTimer OneTimeTempTimer = new DispatcherTimer();

        /// <summary>
        /// Watchdog for batch downloads. The constructor only sets its interval; it is started by
        /// btnChange_Checked and after each partial batch packet, and stopped when the batch
        /// completes or its own tick fires.
        /// </summary>
        public static DispatcherTimer TimeOutTimer = new DispatcherTimer();

        /// <summary>
        /// Parser fed by usbHID_DataReceived. It raises praseEvent with a TwoModeData and exposes
        /// sspc_count and ProgressCount, which drive the SSPC progress bar.
        /// </summary>
        DataPrase dataParse = new DataPrase();

        //判识连续还是单次
        public bool IsRealTime = true;


        /// <summary>
        /// True while the window has its normal bounds. btn_Max_Click flips it and uses rcnormal to
        /// restore.
        /// </summary>
        public bool MaxNormalFlag = true;

        /// <summary>
        /// Bound as listView.ItemsSource, so every Add or Clear shows in the list at once. It is
        /// also the data source for all exports.
        /// </summary>
        ObservableCollection<ListData> ObsCollect = new ObservableCollection<ListData>();//列表存储类

        USBMonitor myUsb = new USBMonitor();             //创建USB插拔检查类
        /// <summary>
        /// Matched with a case-sensitive Contains, so it must stay lower case. The WMI path
        /// lower-cases the device text before comparing, but the device-list path compares the raw
        /// string.
        /// </summary>
        string StrPIDVID = "vid_0483&pid_5750";     //需要监测的设备的PID和VID

        /// <summary>
        /// Created in the constructor and replaced by usbInsert. Event handlers are attached only
        /// after OpenUSBHid succeeds.
        /// </summary>
        public USBHID usbHID = null;

        /// <summary>
        /// Points at MsgCallBack and is called with open success or failure text.
        /// </summary>
        public MessageCallBack msgCallBack = null;

        /// <summary>
        /// Set true only after a successful open, and false on a failed open or a removal. The
        /// timer ticks, btnChange_Checked and delCalData check it before writing.
        /// </summary>
        public bool isConnect = false;

        /// <summary>
        /// Created once and reused for every download. It is hidden rather than closed, because a
        /// closed WPF window cannot be shown again.
        /// </summary>
        ProgressWindow mainProgessWindow = null;

        /// <summary>
        /// Window bounds saved just before btn_Max_Click fills the work area, so the next click can
        /// put them back.
        /// </summary>
        public Rect rcnormal;

        //程序退出变量
        public bool IsClosing = false;

        /// <summary>
        /// Signature used for msgCallBack.
        /// </summary>
        public delegate void MessageCallBack(string msg);

        /// <summary>
        /// Parameterless delegate used to queue usbInsert and usbRemove onto the UI dispatcher from
        /// the WMI callback thread.
        /// </summary>
        private delegate void USBMonitorBeginInvokeDelegate();

        #endregion

        /// <summary>
        /// InitializeComponent must run first, because the rest of the constructor touches
        /// listView, StatusItem and btnChange. After that the constructor binds the list, registers
        /// the plug watcher, opens the device, starts the timers and finally subscribes to parsed
        /// data.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            mainProgessWindow = new ProgressWindow();
            listView.ItemsSource = ObsCollect;
            // Registers USBEventHandler to receive the WMI device-creation and device-deletion
            // events that are raised while the app runs.
            myUsb.AddUSBEventWatcher(USBEventHandler, null, new TimeSpan(0, 0, 1));   //为USBControllerDevice类的事件监控对象添加事件
            //usbhid类初始事件
            msgCallBack = new MessageCallBack(MsgCallBack);
            usbHID = new USBHID();
            if (IsDebug)
            {
                Console.WriteLine("检测到设备个数：" + usbHID.GetDeviceList().Count.ToString());
            }
            // Only the first path that contains StrPIDVID is tried. The break runs after that
            // attempt whether the open succeeded or failed, so later matching paths are never
            // tried.
            foreach (string i in usbHID.GetDeviceList())
            {
                if (!isConnect &&i.Contains(StrPIDVID))             //这个作用是为了只连接1个想要的hid设备
                {
                    if (usbHID.OpenUSBHid(i))
                    {
                        // Handlers are attached only on success, so a failed open leaves no
                        // callbacks pointing at this usbHID.
                        usbHID.DataReceived += new EventHandler(usbHID_DataReceived);
                        usbHID.DeviceRemoved += new EventHandler(usbHID_DeviceRemoved);
                        isConnect = true;
                        msgCallBack("Open Success!");
                        // Resource keys stand for status texts: devStatus2 after a successful
                        // open, devStatus3 after a failed one, and devStatus1 elsewhere when not
                        // connected.
                        StatusItem.Content = FindResource("devStatus2");
                    }
                    else
                    {
                        isConnect = false;
                        msgCallBack("Open Fail!");
                        StatusItem.Content = FindResource("devStatus3");
                    }
                    break;
                }
            }

            TempTimer.Tick += TempTimer_Tick;
            // The first poll comes 10 s after startup. OneTimeTempTimer covers the earlier
            // reading.
            TempTimer.Interval = new TimeSpan(0, 0, 10);
            TempTimer.Start();

            OneTimeTempTimer.Tick += OneTimeTempTimer_Tick;
            // 2000 ms gives a single early temperature request. The tick handler stops the timer,
            // so it fires once.
            OneTimeTempTimer.Interval = new TimeSpan(0, 0, 0, 0, 2000);
            OneTimeTempTimer.Start();


            TimeOutTimer.Tick += TimeOutTimer_Tick;
            // Only the interval is set here. The timer is not started until a batch download
            // begins.
            TimeOutTimer.Interval = new TimeSpan(0, 0, 10);

            //Tips
            btnChange.ToolTip = FindResource("btnDown1");

            // Subscribed last, after the device open and timer setup, so parsed data is handled
            // only from here on.
            dataParse.praseEvent += DataParse_praseEvent;

        }

        /// <summary>
        /// Casts the payload to TwoModeData and branches on its Type. Dispatcher.Invoke is
        /// synchronous, so the parser's call waits until the LCD and list updates finish.
        /// </summary>
        private void DataParse_praseEvent(object Odata)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                TwoModeData t = Odata as TwoModeData;
                switch (t.Type)
                {
                    // Live single reading. The label and row number take the form
                    // G{Group}-N{Number}; for example Group 3 and Number 7 give "G3-N7". The row
                    // is added only while IsRealTime is true, so during a batch download live
                    // readings update the LCD but not the list.
                    case DataEnum.RealTimeON:
                        {
                            myLCD.IsShowFe = t.IsFe;
                            myLCD.MeterMode = Mode.StaticON;
                            ListData temp = new ListData();
                            string s = ""; 
                            myLCD.lblGroup.Content = s = "G" + t.Group.ToString() + "-N" + t.Number.ToString();
                            temp.No = s;
                            temp.Material = t.IsFe ? "FE" : "NFE";
                            myLCD.Value = s = CMD.ValueVerification(t.Max);
                            temp.Data = s;
                            temp.Unit = CMD.ThickUnit.ToString();
                            myLCD.ThickUnit = CMD.ThickUnit;
                            // ToShortDateString follows the current culture. Time uses a 24-hour
                            // clock.
                            temp.Day = DateTime.Now.ToShortDateString();
                            temp.Time = DateTime.Now.ToString("HH:mm:ss");
                            if (IsRealTime)
                            {
                                ObsCollect.Add(temp);
                            }
                            // Only CSEnum.S is passed through to the LCD. Any other CMD.CS value
                            // is shown as None.
                            if (CMD.CS == CSEnum.S)
                            {
                                myLCD.CSMode = CSEnum.S;
                            }
                            else
                            {
                                myLCD.CSMode = CSEnum.None;
                            }
                        }
                        break;
                    // Same flow as the RealTimeON case, but the label starts with "S" and the LCD
                    // is put in SSPC mode.
                    case DataEnum.RealTimeSSPC:
                        {
                            myLCD.IsShowFe = t.IsFe;
                            myLCD.MeterMode = Mode.SSPC;
                            ListData temp = new ListData();
                            string s;
                            myLCD.lblGroup.Content = s = "S" + t.Group.ToString() + "-N" + t.Number.ToString();
                            temp.No = s;
                            temp.Material = t.IsFe ? "FE" : "NFE";
                            myLCD.Value = s = CMD.ValueVerification(t.Max);
                            temp.Data = s;
                            temp.Unit = CMD.ThickUnit.ToString();
                            myLCD.ThickUnit = CMD.ThickUnit;
                            temp.Day = DateTime.Now.ToShortDateString();
                            temp.Time = DateTime.Now.ToString("HH:mm:ss");
                            if (IsRealTime)
                            {
                                ObsCollect.Add(temp);
                            }
                            if (CMD.CS == CSEnum.S)
                            {
                                myLCD.CSMode = CSEnum.S;
                            }
                            else
                            {
                                myLCD.CSMode = CSEnum.None;
                            }
                        }
                        break;
                    // In this message Max carries temperature in °C, Min carries humidity and Avg
                    // carries dew point. Each is rounded to one decimal away from zero, so 21.25
                    // becomes "21.3".
                    case DataEnum.RealTimeTemp:
                        {
                            // These °C texts are overwritten by the switch below. They stay on
                            // screen only when CMD.TempUnit is a value the switch does not list.
                            myLCD.Temp = Math.Round(t.Max, 1, MidpointRounding.AwayFromZero).ToString("F1") + "°C";
                            myLCD.Hum = Math.Round(t.Min, 1, MidpointRounding.AwayFromZero).ToString("F1") + "%";
                            myLCD.Dew = Math.Round(t.Avg, 1, MidpointRounding.AwayFromZero).ToString("F1") + "°C";
                            myLCD.MeterMode = CMD.DevMode;
                            myLCD.THDMode = CMD.THD;
                            switch (CMD.TempUnit)
                            {
                                case TempEnum.C:
                                    myLCD.Temp = Math.Round(t.Max, 1, MidpointRounding.AwayFromZero).ToString("F1") + "°C";
                                    myLCD.Hum = Math.Round(t.Min, 1, MidpointRounding.AwayFromZero).ToString("F1") + "%";
                                    myLCD.Dew = Math.Round(t.Avg, 1, MidpointRounding.AwayFromZero).ToString("F1") + "°C";
                                    myLCD.MeterMode = CMD.DevMode;
                                    break;
                                case TempEnum.F:
                                    // Temperature and dew point are converted with UnitClass.CToX.
                                    // Humidity is a percentage, so it is formatted the same way in
                                    // both units.
                                    myLCD.Temp = Math.Round(UnitClass.CToX(t.Max, TempEnum.F), 1, MidpointRounding.AwayFromZero).ToString("F1") + "°F";
                                    myLCD.Hum = Math.Round(t.Min, 1, MidpointRounding.AwayFromZero).ToString("F1") + "%";
                                    myLCD.Dew = Math.Round(UnitClass.CToX(t.Avg, TempEnum.F), 1, MidpointRounding.AwayFromZero).ToString("F1") + "°F";
                                    myLCD.MeterMode = CMD.DevMode;
                                    break;
                            }

                            // The unconverted °C values are stored in CMD, whatever unit is on
                            // screen.
                            CMD.LCDTemp = t.Max;
                            CMD.LCDHum = t.Min;
                            CMD.LCDdew = t.Avg;

                        }
                        break;
                    // One downloaded group per event. The rows are G{g}-MAX, -MIN, -AVG and -STD,
                    // then one G{g}-N{k} row per sample. For example, group 2 with 3 samples adds
                    // 7 rows, ending with G2-N3. An empty SS adds no rows but still updates the
                    // progress.
                    case DataEnum.StaticON:
                        {
                            if (t.SS.Count != 0)
                            {
                                ListData temp1 = new ListData();
                                temp1.No = "G" + t.Group.ToString() + "-MAX";
                                temp1.Material = "";
                                temp1.Data = CMD.ValueVerification(t.Max);
                                temp1.Unit = CMD.ThickUnit.ToString();
                                ObsCollect.Add(temp1);
                                ListData temp2 = new ListData();
                                temp2.No = "G" + t.Group.ToString() + "-MIN";
                                temp2.Material = "";
                                temp2.Data = CMD.ValueVerification(t.Min);
                                temp2.Unit = CMD.ThickUnit.ToString();
                                ObsCollect.Add(temp2);
                                ListData temp3 = new ListData();
                                temp3.No = "G" + t.Group.ToString() + "-AVG";
                                temp3.Material = "";
                                temp3.Data = CMD.ValueVerification(t.Avg);
                                temp3.Unit = CMD.ThickUnit.ToString();
                                ObsCollect.Add(temp3);
                                ListData temp4 = new ListData();
                                temp4.No = "G" + t.Group.ToString() + "-STD";
                                temp4.Material = "";
                                temp4.Data = CMD.ValueVerification(t.Std);
                                temp4.Unit = CMD.ThickUnit.ToString();
                                ObsCollect.Add(temp4);
                                for (int j = 0; j < t.SS.Count; j++)
                                {
                                    ListData temp = new ListData();
                                    temp.No = "G" + t.Group.ToString() + "-N" + (j + 1).ToString();
                                    temp.Material = "";
                                    temp.Data = CMD.ValueVerification(t.SS[j]);
                                    temp.Unit = CMD.ThickUnit.ToString();
                                    ObsCollect.Add(temp);
                                }
                            }
                            // Group 50 is treated as the last group: the progress window is hidden
                            // and the watchdog stops. Any other group sets the progress to
                            // Group/50*100, so group 20 gives 40.
                            if (t.Group == 50)
                            {
                                mainProgessWindow.Visibility = Visibility.Hidden;
                                TimeOutTimer.Stop();
                            }
                            else
                            {
                                // The cast to double keeps 20/50 from truncating to 0 if Group is
                                // an integer type.
                                mainProgessWindow.progress.Value = (double)t.Group / 50 * 100;
                                TimeOutTimer.Start();
                            }
                        }
                        break;
                    // SSPC batch: it adds only an AVG summary row before the samples. Completion
                    // is signalled by dataParse.sspc_count reaching 0, not by the group number.
                    case DataEnum.SSPC:
                        {
                            if (t.SS.Count != 0)
                            {
                                ListData temp3 = new ListData();
                                temp3.No = "S" + t.Group.ToString() + "-AVG";
                                temp3.Material = "";
                                temp3.Data = CMD.ValueVerification(t.Avg);
                                temp3.Unit = CMD.ThickUnit.ToString();
                                ObsCollect.Add(temp3);
                                for (int j = 0; j < t.SS.Count; j++)
                                {
                                    ListData temp = new ListData();
                                    temp.No = "S" + t.Group.ToString() + "-N" + (j + 1).ToString();
                                    temp.Material = "";
                                    temp.Data = CMD.ValueVerification(t.SS[j]);
                                    temp.Unit = CMD.ThickUnit.ToString();
                                    ObsCollect.Add(temp);
                                }
                            }
                            if (dataParse.sspc_count == 0)
                            {
                                mainProgessWindow.Visibility = Visibility.Hidden;
                                TimeOutTimer.Stop();
                            }
                            else
                            {
                                // Progress is sspc_count/ProgressCount*100. For example,
                                // sspc_count 3 with ProgressCount 12 gives 25.
                                mainProgessWindow.progress.Value = (double)dataParse.sspc_count / dataParse.ProgressCount * 100;
                                TimeOutTimer.Start();
                            }

                        }
                        break;
                    // A packet with nothing to list. It can still finish the download when
                    // sspc_count has reached 0.
                    case DataEnum.SSPCNULL:
                        {
                            if (dataParse.sspc_count == 0)
                            {
                                mainProgessWindow.Visibility = Visibility.Hidden;
                                TimeOutTimer.Stop();
                            }
                        }
                        break;
                }
                //刷新list
                listView.SelectedIndex = ObsCollect.Count - 1;
                listView.ScrollIntoView(listView.SelectedItem);
            }));
        }

        /// <summary>
        /// Sends one temperature request if a device is open, then stops itself, so every start
        /// gives exactly one tick.
        /// </summary>
        private void OneTimeTempTimer_Tick(object sender, EventArgs e)
        {
            if (isConnect)
            {
                usbHID.WriteUSBHID(CMD.GetTemp);
            }
            OneTimeTempTimer.Stop();
        }

        /// <summary>
        /// Stops itself first because the modal MessageBox pumps dispatcher messages, which would
        /// otherwise let the timer tick again behind the box.
        /// </summary>
        private void TimeOutTimer_Tick(object sender, EventArgs e)
        {
            TimeOutTimer.Stop();
            mainProgessWindow.Visibility=Visibility.Hidden;
            MessageBox.Show((string)FindResource("msgTimeOut"));
        }

        private void TempTimer_Tick(object sender, EventArgs e)
        {
            // Polls temperature every 10 s while connected, except for the LORVENEX3791 device
            // type.
            if (isConnect&&CMD.DevType!=DevTypeEnum.LORVENEX3791)
            {
                usbHID.WriteUSBHID(CMD.GetTemp);
            }
        }

        public void MsgCallBack(string msg)
        {

        }

        /// <summary>
        /// Raised by usbHID; the flag and status update are sent through Dispatcher.Invoke before
        /// touching UI state.
        /// </summary>
        void usbHID_DeviceRemoved(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                isConnect = false;
                StatusItem.Content = FindResource("devStatus1");
            }
                ));
        }

        /// <summary>
        /// Pulls the raw report bytes from the event args and hands them to DataPrase.Enqueue. All
        /// decoding happens in the parser and returns through praseEvent.
        /// </summary>
        void usbHID_DataReceived(object sender, EventArgs e)
        {
            byte[] data = ((report)e).reportBuff;
            if (IsDebug)
            {
                string s = "";
                for (int i = 0; i < data.Length; i++)
                {
                    // Each byte is shown as two lower-case hex digits, so 10 becomes "0a ".
                    s += Convert.ToString(data[i], 16).PadLeft(2, '0') + " ";
                }
                Console.WriteLine("ReadHID:" + s);
            }
            dataParse.Enqueue(data);
        }

        /// <summary>
        /// Offers to save only when there are rows. The list is cleared afterwards whatever the
        /// answer, and even if the save dialog is cancelled.
        /// </summary>
        private void New_Click(object sender, RoutedEventArgs e)
        {
            if (ObsCollect.Count != 0)
            {
                MessageBoxResult result = MessageBox.Show((string)FindResource("msgSave"), "", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    Save_Click(null, new RoutedEventArgs());
                }
            }
            ObsCollect.Clear();
        }

        /// <summary>
        /// FilterIndex is 1-based in the order of the filter pairs: 1 is xlsx, 2 is csv and 3 is
        /// txt. Nothing is written when the list is empty or the dialog is cancelled.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            if (ObsCollect.Count != 0)
            {
                Microsoft.Win32.SaveFileDialog saveFile = new Microsoft.Win32.SaveFileDialog();
                saveFile.Filter = "*.xlsx|*.xlsx|*.csv|*.csv|*.txt|*.txt";
                if (saveFile.ShowDialog() == true)
                {
                    string fileName = saveFile.FileName;
                    var im = new ModelHandler<ListData>();
                    // ModelHandler turns the ListData rows into a DataTable, which all three
                    // exporters take.
                    var dt = im.FillDataTable(ObsCollect.ToList<ListData>());
                    switch (saveFile.FilterIndex)
                    {
                        case 1:
                            {
                                NPOIHelper.ExportDTtoExcel(dt, null, fileName);
                            }
                            break;
                        case 2:
                            {
                                CsvHelper.dt2csv(dt, fileName);
                            }
                            break;
                        case 3:
                            {
                                TxtHelper.dt2txt(dt, fileName);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Environment.Exit ends the whole process at once, including the WMI watcher and any
        /// parser threads. menuExit calls this method directly.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Environment.Exit(Environment.ExitCode);
        }


        //USBControllerDevice的事件监控对象所添加的事件函数
        private void USBEventHandler(object sender, EventArrivedEventArgs e)
        {
            if (e.NewEvent.ClassPath.ClassName == "__InstanceCreationEvent")  //如果是USB插入事件
            {
                USBControllerDevice[] usbControllerDevice = USBMonitor.WhoUSBControllerDevice(e);  //将arg.NewEvent.ClassPath进行解析，获取到对应的USBControllerDevice类对象
                foreach (USBControllerDevice usb in usbControllerDevice)
                {
                    if (usb.Dependent.ToLower().Contains(StrPIDVID) && usb.Dependent.ToLower().Contains("hid"))       //判断是否是我们想要监测的设备
                    {
                        // Several matching entries can queue several usbInsert calls. The
                        // isConnect check at the top of usbInsert turns the later ones into
                        // no-ops.
                        this.Dispatcher.BeginInvoke(new USBMonitorBeginInvokeDelegate(usbInsert));    //交给UI线程执行
                    }
                }
            }
            else if (e.NewEvent.ClassPath.ClassName == "__InstanceDeletionEvent")   //如果是USB移除事件
            {
                USBControllerDevice[] usbControllerDevice = USBMonitor.WhoUSBControllerDevice(e);
                for (int i = 0; i < usbControllerDevice.Length; i++)
                {
                    if (usbControllerDevice[i].Dependent.ToLower().Contains(StrPIDVID))   //判断是否是我们想要监测的设备
                    {
                        this.Dispatcher.BeginInvoke(new USBMonitorBeginInvokeDelegate(usbRemove)); //交给UI线程执行
                    }
                }
            }
        }

        /// <summary>
        /// Repeats the constructor's open sequence for a device plugged in later, and also restarts
        /// the one-shot temperature request.
        /// </summary>
        private void usbInsert()
        {
            // Already connected: keep the open usbHID instead of replacing it with an unopened one.
            if (isConnect)
            {
                return;
            }
            // A new instance replaces the previous one. Handlers are attached to it only if the
            // open below succeeds.
            usbHID = new USBHID();
            if (IsDebug)
            {
                Console.WriteLine("检测到设备个数：" + usbHID.GetDeviceList().Count.ToString());
            }
            foreach (string i in usbHID.GetDeviceList())
            {
                if (!isConnect && i.Contains(StrPIDVID))             //这个作用是为了只连接1个想要的hid设备
                {
                    if (usbHID.OpenUSBHid(i))
                    {
                        usbHID.DataReceived += new EventHandler(usbHID_DataReceived);
                        usbHID.DeviceRemoved += new EventHandler(usbHID_DeviceRemoved);
                        isConnect = true;
                        msgCallBack("Open Success!");
                        StatusItem.Content = FindResource("devStatus2");
                        OneTimeTempTimer.Start();
                    }
                    else
                    {
                        isConnect = false;
                        msgCallBack("Open Fail!");
                        StatusItem.Content = FindResource("devStatus3");
                    }
                    break;
                }
            }
        }

        private void usbRemove()
        {
        }

        /// <summary>
        /// IsClosing is set before Close, which raises Closing and so reaches Window_Closing.
        /// </summary>
        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            IsClosing = true;
            this.Close();
        }

        /// <summary>
        /// Fills SystemParameters.WorkArea by hand instead of using WindowState.Maximized, so the
        /// taskbar stays visible. The current bounds are saved first and the button style is
        /// swapped to match.
        /// </summary>
        private void btn_Max_Click(object sender, RoutedEventArgs e)
        {

            if (MaxNormalFlag)
            {
                rcnormal = new Rect(this.Left, this.Top, this.Width, this.Height);
                this.Top = SystemParameters.WorkArea.Top;
                this.Left = SystemParameters.WorkArea.Left;
                this.Width = SystemParameters.WorkArea.Width;
                this.Height = SystemParameters.WorkArea.Height;
                btn_Max.SetResourceReference(Control.StyleProperty, "maxButton");
                MaxNormalFlag = false;
            }
            else
            {
                this.Left = rcnormal.Left;
                this.Top = rcnormal.Top;
                this.Width = rcnormal.Width;
                this.Height = rcnormal.Height;
                btn_Max.SetResourceReference(Control.StyleProperty, "normalButton");
                MaxNormalFlag = true;
            }
        }

        private void btn_Min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Lets the window be dragged by this label. DragMove needs the left button to be down,
        /// which this event guarantees.
        /// </summary>
        private void Label_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }


        /// <summary>
        /// Dispatches on the clicked item's Name, so these strings must match the names given in
        /// XAML.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            switch ((sender as MenuItem).Name)
            {
                case "menuNew":
                    {
                        New_Click(null, new RoutedEventArgs());
                    }
                    break;
                case "menuSave":
                    {
                        Save_Click(null, new RoutedEventArgs());
                    }
                    break;
                case "menuExit":
                    {
                        Window_Closing(null, new System.ComponentModel.CancelEventArgs());
                    }
                    break;
                case "menuEN":
                    {
                        xmlConfig x = new xmlConfig();
                        x.WriteConfig("Language", "en-US");
                        // FindResource returns the value at the time of the call, so text set
                        // earlier does not follow the culture change. That is why the status and
                        // tooltip below are fetched again.
                        App.UpdateCulture("en-US");

                        if (isConnect)
                        {
                            StatusItem.Content = FindResource("devStatus2");
                        }
                        else
                        {
                            StatusItem.Content = FindResource("devStatus1");
                        }
                        if (btnChange.IsChecked==true)
                        {
                            btnChange.ToolTip = FindResource("btnDown2");
                        }
                        else
                        {
                            btnChange.ToolTip = FindResource("btnDown1");
                        }
                    }
                    break;
                case "menuCN":
                    {
                        xmlConfig x = new xmlConfig();
                        x.WriteConfig("Language", "zh-CN");
                        App.UpdateCulture("zh-CN");
                        if (isConnect)
                        {
                            StatusItem.Content = FindResource("devStatus2");
                        }
                        else
                        {
                            StatusItem.Content = FindResource("devStatus1");
                        }
                        if (btnChange.IsChecked == true)
                        {
                            btnChange.ToolTip = FindResource("btnDown2");
                        }
                        else
                        {
                            btnChange.ToolTip = FindResource("btnDown1");
                        }
                    }
                    break;
                case "menuAbout":
                    AboutWindow abw = new AboutWindow();
                    abw.Owner = this;
                    abw.ShowInTaskbar = false;
                    abw.ShowDialog();
                    break;
                case "menuHelpdoc":
                    try
                    {
                        // Opens help.chm from the application folder. Any failure, such as a
                        // missing file, is swallowed and nothing is shown.
                        Process.Start(AppDomain.CurrentDomain.BaseDirectory + "help.chm");
                    }
                    catch (Exception) { }
                    break;
                default:
                    break;
            }

        }


        /// <summary>
        /// Sends CMD.DelCalData only while a device is open.
        /// </summary>
        private void delCalData()//删除标准校准数据
        {
            if (isConnect)
            {
                usbHID.WriteUSBHID(CMD.DelCalData);
            }
        }

        /// <summary>
        /// Resets and reads the config file, applies the saved language, then re-fetches the status
        /// text in that language.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            xmlConfig x = new xmlConfig();
            x.IniReset();
            App.UpdateCulture(x.ReadConfig("Language"));
            if (isConnect)
            {
                StatusItem.Content = FindResource("devStatus2");
            }
            else
            {
                StatusItem.Content = FindResource("devStatus1");
            }
        }

        /// <summary>
        /// Starts a batch download. It stops the periodic poll, requests one temperature reading,
        /// waits 100 ms on the UI thread, then asks through MsgWindow which batch to fetch.
        /// </summary>
        private void btnChange_Checked(object sender, RoutedEventArgs e)
        {
            TempTimer.Stop();
            btnChange.ToolTip = FindResource("btnDown2");
            if (isConnect)
            {
                usbHID.WriteUSBHID(CMD.GetTemp);
                Thread.Sleep(100);
                MsgWindow msgWindow = new MsgWindow();
                msgWindow.Owner = this;
                if (msgWindow.ShowDialog() == true)
                {
                    // Leaving real-time mode keeps live readings out of the list while batch rows
                    // arrive.
                    IsRealTime = false;
                    // A dataTag of 1 requests the static groups and 2 requests SSPC. Any other
                    // value sends no command but still opens the progress window.
                    switch (msgWindow.dataTag)
                    {
                        case 1:
                            usbHID.WriteUSBHID(CMD.GetON);
                            break;
                        case 2:
                            usbHID.WriteUSBHID(CMD.GetSSPC);
                            break;
                        default:
                            if (IsDebug)
                            {
                                Console.WriteLine("Get None");
                            }
                            break;
                    }
                    ObsCollect.Clear();
                    TimeOutTimer.Start();
                    mainProgessWindow.Owner = this;
                    mainProgessWindow.progress.Value = 0;
                    // ShowDialog blocks here until the data handler or the watchdog hides the
                    // progress window.
                    mainProgessWindow.ShowDialog();
                }
                else//cancel
                {
                    // Unchecking raises btnChange_Unchecked, which restarts the poll and restores
                    // real-time mode.
                    btnChange.IsChecked = false;
                }
            }
            else
            {
                MessageBox.Show((string)FindResource("devStatus1"));
            }
        }

        /// <summary>
        /// Leaving batch mode discards the downloaded rows, then resumes polling and live list
        /// updates.
        /// </summary>
        private void btnChange_Unchecked(object sender, RoutedEventArgs e)
        {
            btnChange.ToolTip = FindResource("btnDown1");
            if (!IsRealTime)
            {
                ObsCollect.Clear();
            }
            TempTimer.Start();
            IsRealTime = true;
        }


        /// <summary>
        /// The clicked button's Name picks the filter and the exporter: btnxls gives xlsx with
        /// filtersign 1, and btncsv gives csv with filtersign 2. When btnAll is checked every row
        /// is exported; otherwise only the selected rows are.
        /// </summary>
        private void btnxls_Click(object sender, RoutedEventArgs e)
        {
            Button bt = sender as Button;


            var saveFile = new Microsoft.Win32.SaveFileDialog();
            saveFile.Filter = "*.xls|*.xls|*.csv|*.csv|*.txt|*.txt";
            int filtersign = 1;
            switch (bt.Name)
            {
                case "btnxls":
                    {
                        saveFile.Filter = "*.xlsx|*.xlsx";
                    }
                    break;
                case "btncsv":
                    {
                        saveFile.Filter = "*.csv|*.csv";
                        filtersign = 2;
                    }
                    break;
                default:
                    break;
            }

            if (saveFile.ShowDialog() == true)
            {
                if (btnAll.IsChecked == true)
                {
                    string fileName = saveFile.FileName;
                    var im = new ModelHandler<ListData>();
                    var dt = im.FillDataTable(ObsCollect.ToList<ListData>());
                    switch (filtersign)
                    {
                        case 1:
                            {
                                NPOIHelper.ExportDTtoExcel(dt, null, fileName);
                            }
                            break;
                        case 2:
                            {
                                CsvHelper.dt2csv(dt, fileName);
                            }
                            break;
                        case 3:
                            {
                                TxtHelper.dt2txt(dt, fileName);
                            }
                            break;
                    }
                }
                else
                {
                    System.Collections.IList selectlist=this.listView.SelectedItems;
                    List<ListData> templist = new List<ListData>();
                    foreach (var item in selectlist)
                    {
                        templist.Add(item as ListData);
                    }
                    if (templist.Count > 1)
                    {
                        // string.Compare orders No as text, so "G10-N1" sorts before "G2-N1".
                        templist.Sort(delegate(ListData A, ListData B)
                        {
                            return string.Compare(A.No, B.No);
                        });
                    }

                    string fileName = saveFile.FileName;
                    var im = new ModelHandler<ListData>();
                    var dt = im.FillDataTable(templist);
                    switch (filtersign)
                    {
                        case 1:
                            {
                                NPOIHelper.ExportDTtoExcel(dt, null, fileName);

                            }
                            break;
                        case 2:
                            {
                                CsvHelper.dt2csv(dt, fileName);
                            }
                            break;
                        case 3:
                            {
                                TxtHelper.dt2txt(dt, fileName);
                            }
                            break;
                    }


                }
            }
        }

        /// <summary>
        /// Writes a command string to the device. The preset buttons also copy their text into
        /// txtTestCmd so it can be edited and sent again with btnSend.
        /// </summary>
        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            FrameworkElement f=sender as FrameworkElement;
            string cmd = "";
            switch (f.Name)
            {
                case "btnSend":
                    {
                        cmd = txtTestCmd.Text;
                        usbHID.WriteUSBHID(cmd);
                    }
                    break;
                case "btnSend1":
                    {
                        txtTestCmd.Text = cmd = "AA 09 00 00 00 00 01 00 B4";
                        usbHID.WriteUSBHID(cmd);
                    }
                    break;
                case "btnSend2":
                    {
                        txtTestCmd.Text = cmd = "AA 09 00 00 00 00 02 00 B5";
                        usbHID.WriteUSBHID(cmd);
                    }
                    break;
                case "btnSend3":
                    {
                        txtTestCmd.Text = cmd = "AA 09 00 00 00 00 03 00 B6";
                        usbHID.WriteUSBHID(cmd);
                    }
                    break;
                case "btnTemp":
                    {
                        usbHID.WriteUSBHID(CMD.GetTemp);
                    }
                    break;
            }


        }
    }
}
