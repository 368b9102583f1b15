namespace BL3675
{
    public class UnitClass
    {
        /// <summary>
        /// 摄氏度转换: a Celsius value in the given unit.
        /// </summary>
        public static double CToX(double celsius, TempEnum unit)
        {
            if (unit == TempEnum.F)
            {
                return celsius * 9 / 5 + 32;
            }
            return celsius;
        }
    }
}
