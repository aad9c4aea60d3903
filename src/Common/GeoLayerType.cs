namespace QUANORO.Common
{
    /// <summary>
    /// 地层土类(钻孔柱状图)。表中未列的土名保持默认值 Unknown,画出时不设颜色。
    /// </summary>
    public enum GeoLayerType
    {
        Unknown = 0,
        /// <summary>粉土</summary>
        Fentu,
        /// <summary>粉土1</summary>
        Fentu1,
        /// <summary>粉质黏土</summary>
        Fennian,
        /// <summary>细沙</summary>
        Xisha,
        /// <summary>黏土</summary>
        Niantu
    }
}
