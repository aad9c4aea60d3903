using System.Collections.Generic;
using GIM.Project;

namespace QUANORO
{
    /// <summary>
    /// 参与构网的地形点
    /// </summary>
    public class PointList
    {
        public List<Point> pointList = new List<Point>();
    }
}
