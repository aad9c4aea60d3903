namespace QUANORO
{
    /// <summary>
    /// 工程计算常数
    /// </summary>
    public static class Project
    {
        /// <summary>
        /// 重力加速度 g (m/s²):kg/m 的重量乘 g 得 N/m 的荷载,kg 的串重乘 g 得 N。
        /// </summary>
        public const double G = 9.80665;

        /// <summary>
        /// 每片绝缘子的受风面积 (m²,单伞取 0.03;双伞可改为 0.04)。金具按多一片计 (Pian + 1)。
        /// </summary>
        public static double StringWindArea { get; set; } = 0.03;
    }
}
