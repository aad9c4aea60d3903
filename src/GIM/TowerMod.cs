/*
 * Parses a tower .mod file line by line into nominal heights, body segments, legs with their
 * sub-legs, and members. Nodes are not kept in one list. The parser holds the node list of the
 * most recent BODY, LEG or SUBLEG and appends each NODE to it, so node ownership depends on line
 * order. Members store only node numbers, not node objects.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace QUANORO
{
    /// <summary>
    /// 杆塔模型（.mod 文本，长度单位毫米），每行 `KEY = 逗号分隔值`：
    /// `NOMINALHEIGHT = H,塔身ID,塔腿ID`（呼高由低到高）；`BODY = ID,H`（塔身自上而下）；
    /// `LEG = ID,短侧H,长侧H`；`SUBLEG = ID,减腿H`（属上一个 LEG，0 为不减腿）；
    /// `NODE = 编号,X,Y,Z`（属上一个 BODY/LEG/SUBLEG）；`ARM = 节点1,节点2`（杆件）。
    /// 坐标 Z 向上，最高呼高时塔脚在 Z = 0。
    /// </summary>
    public class TowerMod
    {
        public List<NormalHeight> NormalHeights { get; } = new List<NormalHeight>();
        public List<Body> Bodys { get; } = new List<Body>();
        public List<Leg> Legs { get; } = new List<Leg>();
        public List<Arm> Arms { get; } = new List<Arm>();

        public TowerMod(string modPath)
        {
            // The current owner list for NODE lines; it is replaced each time a BODY, LEG or
            // SUBLEG line appears.
            List<NodePoint> nodes = null;
            foreach (string line in File.ReadAllLines(modPath, Common.Base.GetFileEncodeType(modPath)))
            {
                int i = line.IndexOf('=');
                // Lines without '=' are skipped, and keys not handled in the switch are ignored.
                if (i < 0) continue;
                string[] v = line.Substring(i + 1).Split(',');
                // Trimming lets fields be written with spaces around the commas.
                for (int j = 0; j < v.Length; j++) v[j] = v[j].Trim();
                switch (line.Substring(0, i).Trim())
                {
                    case "NOMINALHEIGHT":
                        // Fields are taken by position; a line with fewer fields than its key
                        // needs throws when indexed.
                        NormalHeights.Add(new NormalHeight { H = D(v[0]), Body = v[1], Leg = v[2] });
                        break;
                    case "BODY":
                        Body b = new Body { ID = v[0], H = D(v[1]) };
                        Bodys.Add(b);
                        nodes = b.NodePoints;
                        break;
                    case "LEG":
                        Leg l = new Leg { ID = v[0], CommonH = D(v[1]), LongLegH = D(v[2]) };
                        Legs.Add(l);
                        nodes = l.NodePoints;
                        break;
                    case "SUBLEG":
                        SubLeg s = new SubLeg { ID = v[0], H = D(v[1]) };
                        // A SUBLEG is attached to whichever LEG was read last.
                        Legs[Legs.Count - 1].SubLegs.Add(s);
                        nodes = s.NodePoints;
                        break;
                    case "NODE":
                        nodes.Add(new NodePoint { Num = int.Parse(v[0]), X = D(v[1]), Y = D(v[2]), Z = D(v[3]) });
                        break;
                    case "ARM":
                        Arms.Add(new Arm { Node1 = int.Parse(v[0]), Node2 = int.Parse(v[1]) });
                        break;
                }
            }
        }

        /// <summary>
        /// Numbers are parsed with the invariant culture, so '.' is the decimal separator whatever
        /// the system locale.
        /// </summary>
        private static double D(string s)
        {
            return double.Parse(s, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>呼高（毫米）及其所用塔身（自首个至此）与塔腿</summary>
    public class NormalHeight
    {
        public double H { get; set; }
        public string Body { get; set; }
        public string Leg { get; set; }
    }

    /// <summary>杆件：两端节点编号</summary>
    public class Arm
    {
        public int Node1 { get; set; }
        public int Node2 { get; set; }
    }

    /// <summary>节点：编号与坐标（毫米）</summary>
    public class NodePoint
    {
        public int Num { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
