namespace QUANORO
{
    /// <summary>
    /// 计算用小工具
    /// </summary>
    public static class CalcTools
    {
        /// <summary>
        /// 覆冰密度 0.9 g/cm³:乘冰截面 (mm²) 和 g 再除以 1000 得 N/m。
        /// </summary>
        public const double IceDensity = 0.9;

        /// <summary>
        /// 交换两个数
        /// </summary>
        public static void swap(ref double a, ref double b)
        {
            double t = a;
            a = b;
            b = t;
        }
    }
}
