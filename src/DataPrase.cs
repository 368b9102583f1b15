using System;
using System.Collections.Concurrent;
using System.Threading;

namespace BL3675
{
    /// <summary>
    /// 数据解析类: parses the device's HID reports on one background thread, in the order they
    /// were queued, and raises praseEvent with a TwoModeData for each good frame.
    /// A frame is "AA LEN TYPE payload SUM"; LEN counts every byte from AA to SUM and SUM is the
    /// low byte of the sum of the bytes before it. Multi-byte values are little-endian.
    /// </summary>
    public class DataPrase
    {
        public delegate void PraseEventHandler(object data);

        /// <summary>
        /// Raised on the parsing thread.
        /// </summary>
        public event PraseEventHandler praseEvent;

        /// <summary>
        /// Index of the last SSPC area received, 0 once the last area (or an empty store) came.
        /// </summary>
        public int sspc_count = 0;

        /// <summary>
        /// Number of SSPC areas the device is sending.
        /// </summary>
        public int ProgressCount = 0;

        BlockingCollection<byte[]> queue = new BlockingCollection<byte[]>();    //接收数据队列

        public DataPrase()
        {
            Thread parseThread = new Thread(ParseLoop);
            parseThread.IsBackground = true;
            parseThread.Start();
        }

        public void Enqueue(byte[] data)
        {
            queue.Add(data);
        }

        private void ParseLoop()
        {
            foreach (byte[] data in queue.GetConsumingEnumerable())
            {
                TwoModeData t = Prase(data);
                if (t != null && praseEvent != null)
                {
                    praseEvent(t);
                }
            }
        }

        /// <summary>
        /// Null for a frame that is dropped: wrong head, length or checksum, unknown type, or a
        /// length that disagrees with the frame's count.
        /// </summary>
        private TwoModeData Prase(byte[] b)
        {
            if (b == null || b.Length < 4 || b[0] != 0xAA)
            {
                return null;
            }
            int len = b[1];
            if (len < 4 || len > b.Length)
            {
                return null;
            }
            byte sum = 0;
            for (int i = 0; i < len - 1; i++)
            {
                sum += b[i];
            }
            if (sum != b[len - 1])
            {
                return null;
            }

            TwoModeData t = new TwoModeData();
            switch (b[2])
            {
                case 0x01:  //实时测量值
                    {
                        if (len != 14)
                        {
                            return null;
                        }
                        t.Type = b[4] == (byte)Mode.SSPC ? DataEnum.RealTimeSSPC : DataEnum.RealTimeON;
                        t.IsFe = b[3] == 1;
                        CMD.ThickUnit = (ThicknessEnum)b[5];
                        CMD.CS = (CSEnum)b[6];
                        t.Group = b[7];
                        t.Number = b[8];
                        t.Max = BitConverter.ToSingle(b, 9);
                    }
                    break;
                case 0x02:  //温湿度
                    {
                        if (len != 20)
                        {
                            return null;
                        }
                        t.Type = DataEnum.RealTimeTemp;
                        t.Max = BitConverter.ToSingle(b, 3);
                        t.Min = BitConverter.ToSingle(b, 7);
                        t.Avg = BitConverter.ToSingle(b, 11);
                        CMD.THD = (THDEnum)b[15];
                        CMD.TempUnit = (TempEnum)b[16];
                        CMD.DevMode = (Mode)b[17];
                        CMD.DevType = (DevTypeEnum)b[18];
                    }
                    break;
                case 0x03:  //存储组
                    {
                        int n = b[4];
                        if (len != 22 + 4 * n)
                        {
                            return null;
                        }
                        t.Type = DataEnum.StaticON;
                        t.Group = b[3];
                        t.Max = BitConverter.ToSingle(b, 5);
                        t.Min = BitConverter.ToSingle(b, 9);
                        t.Avg = BitConverter.ToSingle(b, 13);
                        t.Std = BitConverter.ToSingle(b, 17);
                        ReadValues(t, b, 21, n);
                    }
                    break;
                case 0x04:  //SSPC区域
                    {
                        int n = b[5];
                        if (len != 11 + 4 * n)
                        {
                            return null;
                        }
                        int index = b[3];
                        ProgressCount = b[4];
                        sspc_count = index == ProgressCount ? 0 : index;
                        t.Type = n == 0 ? DataEnum.SSPCNULL : DataEnum.SSPC;
                        t.Group = index;
                        t.Avg = BitConverter.ToSingle(b, 6);
                        ReadValues(t, b, 10, n);
                    }
                    break;
                default:
                    return null;
            }
            return t;
        }

        private static void ReadValues(TwoModeData t, byte[] b, int start, int n)
        {
            for (int i = 0; i < n; i++)
            {
                t.SS.Add(BitConverter.ToSingle(b, start + 4 * i));
            }
        }
    }
}
