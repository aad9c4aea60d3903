/*
 * Describes one inner leg by an ID, a short-side height CommonH, a long-side height LongLegH, a
 * list of SubLeg parts and a list of NodePoint objects. All of them start as an empty string, zero
 * or an empty list.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace QUANORO
{
    /// <summary>
    /// 内腿
    /// </summary>
    public class Leg
    {
        private string id = "";
        /// <summary>
        /// 内腿ID
        /// </summary>
        public string ID
        {
            get { return id; }
            set { id = value; }
        }
        private double commonH = 0;
        /// <summary>
        /// 内腿短侧H
        /// </summary>
        public double CommonH
        {
            get { return commonH; }
            set { commonH = value; }
        }
        /// <summary>
        /// CommonH and LongLegH are stored independently; nothing here ties one to the other or
        /// checks which is larger.
        /// </summary>
        private double longLegH = 0;
        /// <summary>
        /// 内腿长侧H
        /// </summary>
        public double LongLegH
        {
            get { return longLegH; }
            set { longLegH = value; }
        }
        /// <summary>
        /// The getter returns the stored list itself, so adding or removing sub-legs through it
        /// changes this leg directly.
        /// </summary>
        private List<SubLeg> subLegs = new List<SubLeg>();
        /// <summary>
        /// 子内腿列表
        /// </summary>
        public List<SubLeg> SubLegs
        {
            get { return subLegs; }
            set { subLegs = value; }
        }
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
