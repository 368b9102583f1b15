namespace BL3675
{
    /// <summary>
    /// 测量模式: the device's byte values.
    /// </summary>
    public enum Mode
    {
        StaticOFF = 0,
        StaticON = 1,
        SSPC = 2
    }

    /// <summary>
    /// 膜厚单位. The member name is the unit text shown on the LCD and in the list.
    /// </summary>
    public enum ThicknessEnum
    {
        um = 0,
        mil = 1
    }

    /// <summary>
    /// C:S模式
    /// </summary>
    public enum CSEnum
    {
        None = 0,
        C = 1,
        S = 2
    }

    /// <summary>
    /// Which of temperature, humidity and dew point the LCD shows.
    /// </summary>
    public enum THDEnum
    {
        None = 0,
        T = 1,
        TH = 2,
        TD = 3
    }

    /// <summary>
    /// 温度单位
    /// </summary>
    public enum TempEnum
    {
        C = 0,
        F = 1
    }

    /// <summary>
    /// 设备型号
    /// </summary>
    public enum DevTypeEnum
    {
        None = 0,
        LORVENEX3791 = 1
    }

    /// <summary>
    /// The kind of data a parsed frame carries (TwoModeData.Type).
    /// </summary>
    public enum DataEnum
    {
        RealTimeON,
        RealTimeSSPC,
        RealTimeTemp,
        StaticON,
        SSPC,
        SSPCNULL
    }
}
