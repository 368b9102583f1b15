using System;

namespace BL3675
{
    /// <summary>
    /// 设备命令和设备状态. Commands are "AA 09 00 00 00 00 CC 00 SS", SS being the low byte of
    /// the sum of the eight bytes before it. The state is set by DataPrase from the device's frames.
    /// </summary>
    public static class CMD
    {
        #region 命令
        public const string GetTemp = "AA 09 00 00 00 00 04 00 B7";     //读取温湿度

        public const string GetON = "AA 09 00 00 00 00 05 00 B8";       //下载存储组

        public const string GetSSPC = "AA 09 00 00 00 00 06 00 B9";     //下载SSPC

        public const string DelCalData = "AA 09 00 00 00 00 07 00 BA";  //删除标准校准数据
        #endregion

        #region 设备状态
        public static ThicknessEnum ThickUnit = ThicknessEnum.um;

        public static CSEnum CS = CSEnum.None;

        public static Mode DevMode = Mode.StaticOFF;

        public static THDEnum THD = THDEnum.TH;

        public static TempEnum TempUnit = TempEnum.C;

        public static DevTypeEnum DevType = DevTypeEnum.None;

        /// <summary>
        /// The last temperature, humidity and dew point in Celsius and percent.
        /// </summary>
        public static double LCDTemp = 0;

        public static double LCDHum = 0;

        public static double LCDdew = 0;
        #endregion

        /// <summary>
        /// The display text of a thickness in ThickUnit, halves rounded away from zero:
        /// um below 100 with one decimal, else whole; mil below 10 with two decimals, else one.
        /// </summary>
        public static string ValueVerification(double value)
        {
            int decimals;
            if (ThickUnit == ThicknessEnum.mil)
            {
                decimals = value < 10 ? 2 : 1;
            }
            else
            {
                decimals = value < 100 ? 1 : 0;
            }
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero).ToString("F" + decimals);
        }
    }
}
