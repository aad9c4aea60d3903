/*
 * Holds one sub-part of an inner leg: an ID, a height H and its own NodePoint list, starting as an
 * empty string, zero and an empty list.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace QUANORO
{
    /// <summary>
    /// 子内腿
    /// </summary>
    public class SubLeg
    {
        private string id = "";
        /// <summary>
        /// 子内腿ID
        /// </summary>
        public string ID
        {
            get { return id; }
            set { id = value; }
        }
        private double h = 0;
        /// <summary>
        /// 子内腿H
        /// </summary>
        public double H
        {
            get { return h; }
            set { h = value; }
        }
        /// <summary>
        /// The getter returns the stored list, so changes made through it affect this sub-leg
        /// directly.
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
