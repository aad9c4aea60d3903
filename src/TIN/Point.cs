namespace GIM.Project
{
    /// <summary>
    /// 地形点(TIN 的顶点)。放在 NewCMD 引用的 GIM.Project:QUANORO 下的 SZ.cs 和 QUANORO.InString 下的
    /// FmTensionString.cs 都把 new Point(x, y) 当 System.Drawing.Point 用,放那里会冲突。
    /// </summary>
    public class Point
    {
        public float X;
        public float Y;
        public float Z;

        public Point(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
