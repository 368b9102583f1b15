using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using HidSharp;

namespace BL3675
{
    /// <summary>
    /// USB HID 通信类 on HidSharp: opens one device, reads its input reports on a background
    /// thread and writes output reports given as hex text.
    /// </summary>
    public class USBHID
    {
        /// <summary>
        /// Raised on the read thread for each input report, with a report as the event args.
        /// </summary>
        public event EventHandler DataReceived;

        /// <summary>
        /// Raised once, on the read thread, when a read fails because the device is gone.
        /// </summary>
        public event EventHandler DeviceRemoved;

        HidStream hidStream = null;

        /// <summary>
        /// The paths of all HID devices, lower-cased.
        /// </summary>
        public List<string> GetDeviceList()
        {
            return DeviceList.Local.GetHidDevices().Select(d => d.DevicePath.ToLower()).ToList();
        }

        public bool OpenUSBHid(string path)
        {
            HidDevice device = DeviceList.Local.GetHidDevices().FirstOrDefault(d => string.Equals(d.DevicePath, path, StringComparison.OrdinalIgnoreCase));
            HidStream stream;
            if (device == null || !device.TryOpen(out stream))
            {
                return false;
            }
            stream.ReadTimeout = Timeout.Infinite;
            hidStream = stream;
            Thread readThread = new Thread(() => ReadLoop(stream, device.GetMaxInputReportLength()));
            readThread.IsBackground = true;
            readThread.Start();
            return true;
        }

        private void ReadLoop(HidStream stream, int length)
        {
            byte[] buff = new byte[length];
            while (true)
            {
                int count;
                try
                {
                    count = stream.Read(buff, 0, buff.Length);
                }
                catch (Exception)   //设备已拔出
                {
                    break;
                }
                if (count > 0 && DataReceived != null)
                {
                    byte[] data = new byte[count - 1];
                    Array.Copy(buff, 1, data, 0, data.Length);
                    DataReceived(this, new report(buff[0], data));
                }
            }
            hidStream = null;
            stream.Dispose();
            if (DeviceRemoved != null)
            {
                DeviceRemoved(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sends space-separated hex text, e.g. "AA 09 00 00 00 00 04 00 B7", as one output
        /// report with ID 0, zero-padded to the device's report length. False when nothing is
        /// open, the text is not hex or the write fails.
        /// </summary>
        public bool WriteUSBHID(string hex)
        {
            HidStream stream = hidStream;
            if (stream == null)
            {
                return false;
            }
            byte[] data;
            try
            {
                data = hex.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => Convert.ToByte(s, 16)).ToArray();
            }
            catch (Exception)
            {
                return false;
            }
            byte[] buff = new byte[stream.Device.GetMaxOutputReportLength()];
            if (data.Length == 0 || data.Length > buff.Length - 1)
            {
                return false;
            }
            Array.Copy(data, 0, buff, 1, data.Length);
            try
            {
                stream.Write(buff);
            }
            catch (IOException)
            {
                return false;
            }
            return true;
        }
    }
}
