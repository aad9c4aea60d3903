namespace QUANORO
{
    /// <summary>
    /// 气象条件:每种工况为 { 覆冰厚度 (mm), 风速 (m/s), 气温 (℃) }。
    /// </summary>
    public class Weather
    {
        /// <summary>最低气温</summary>
        public double[] LowTem { get; set; }
        /// <summary>年平均气温</summary>
        public double[] YearAvg { get; set; }
        /// <summary>最大风速</summary>
        public double[] Wind { get; set; }
        /// <summary>最大覆冰</summary>
        public double[] Ice { get; set; }
        /// <summary>最高气温</summary>
        public double[] HighTem { get; set; }
        /// <summary>安装</summary>
        public double[] Install { get; set; }
        /// <summary>Air 工况(SlackSpanCalc 只算其荷载,不再读取)</summary>
        public double[] Air { get; set; }
        /// <summary>外过电压</summary>
        public double[] OutsideOver { get; set; }
        /// <summary>内过电压</summary>
        public double[] InsideOver { get; set; }
    }
}
