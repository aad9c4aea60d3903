namespace GIM.Models.Base
{
    /// <summary>基础模型（MOD 目录），首行 `TYPE = 基础类型`</summary>
    public class Base : GimFile
    {
        public Base(string modFile) : base(modFile) { }
        public string Type { get { return Get("TYPE"); } }
    }

    /// <summary>
    /// 灌注桩单桩基础：`H1`、`H2`、`H3`、`H4`、`d`、`D`（毫米）。
    /// GIMModel.InsertBase 自上而下画桩身 H1（直径 d）、扩大头 H2（d 至 D）、底段 H3（直径 D）。
    /// </summary>
    public class BaseGuanZhu : Base
    {
        public BaseGuanZhu(string modFile) : base(modFile) { }
        public double H1 { get { return Dbl("H1"); } }
        public double H2 { get { return Dbl("H2"); } }
        public double H3 { get { return Dbl("H3"); } }
        public double H4 { get { return Dbl("H4"); } }
        public double d { get { return Dbl("d"); } }
        public double D { get { return Dbl("D"); } }
    }
}
