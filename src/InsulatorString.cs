namespace QUANORO
{
    /// <summary>
    /// 绝缘子串
    /// </summary>
    public class InsulatorString
    {
        /// <summary>
        /// 联数 (1、2 或 4;其他联数风荷载为 0)
        /// </summary>
        public int Arms { get; set; }
        /// <summary>
        /// 串长 (m)
        /// </summary>
        public double Length { get; set; }
        /// <summary>
        /// 串重 (kg)
        /// </summary>
        public double Weight { get; set; }
        /// <summary>
        /// 每联片数
        /// </summary>
        public int Pieces { get; set; }
    }
}
