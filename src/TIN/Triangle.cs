using GIM.Project;

namespace QUANORO
{
    /// <summary>
    /// TIN 三角形:三个三维顶点,平面上按逆时针排列。
    /// </summary>
    public class Triangle
    {
        public Point A;
        public Point B;
        public Point C;
    }
}
