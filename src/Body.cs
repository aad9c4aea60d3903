/*
 * Holds the data for one inner cabinet body: a string ID, a height H and a list of NodePoint
 * objects. Each starts as an empty string, zero or an empty list, so a new instance returns no
 * null until a setter assigns one.
 */
using System.Collections.Generic;

namespace QUANORO
{
    /// <summary>
    /// 内柜体
    /// </summary>
    public class Body
    {
        private string id = "";
        /// <summary>
        /// 内柜体ID
        /// </summary>
        public string ID
        {
            get { return id; }
            set { id = value; }
        }
        private double h = 0;
        /// <summary>
        /// 内柜体H
        /// </summary>
        public double H
        {
            get { return h; }
            set { h = value; }
        }
        /// <summary>
        /// The setter replaces the list reference, so a caller still holding the old list no longer
        /// shares it with this body.
        /// </summary>
        private List<NodePoint> nodePoints = new List<NodePoint>();
        /// <summary>
        /// 节点列表
        /// </summary>
        public List<NodePoint> NodePoints
        {
            get { return nodePoints; }
            set { nodePoints = value; }
        }
        private List<Arm> arms = new List<Arm>();
    }
}
