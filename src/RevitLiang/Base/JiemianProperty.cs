namespace RevitLiang.Base
{
    /// <summary>
    /// 截面属性(GXGanjian.JiemianProperty 的类型;尚无成员被读写)
    /// </summary>
    public class JiemianProperty
    {
    }
}
