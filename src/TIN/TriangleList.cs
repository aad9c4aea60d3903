using System.Collections.Generic;

namespace QUANORO
{
    /// <summary>
    /// 构网结果
    /// </summary>
    public class TriangleList : List<Triangle>
    {
    }
}
