/*
 * Reads GIM text files into a key-value dictionary and gives subclasses typed accessors to
 * describe each file kind. The chain runs from the project file to its system, then to sections,
 * strain sections and groups, and the tower, wire and crossing groups carry their own entries.
 * Every subclass parses its whole file in the base constructor. Properties here read the
 * dictionary on each access, so nothing is cached. Lists use the NAMES.NUM plus indexed-key
 * pattern, and matrices are column-ordered strings of sixteen numbers.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Autodesk.AutoCAD.Geometry;

namespace GIM
{
    /// <summary>
    /// GIM 文本文件：每行 `KEY = VALUE`（如 .phm 的 `SOLIDS.NUM = n`、`SOLID0 = file`）。
    /// 列表写作 `NAMES.NUM = n` 加 `NAME0 … NAME(n-1)`；矩阵为 16 个逗号分隔的数，按列存放（同 SOLIDMAT）。
    /// 首行 `TYPE = …` 给出文件类型，组文件第二行 `GROUPTYPE = …` 给出组类型（GIMParser.SubSystem/SubGroup 读取）。
    /// </summary>
    public class GimFile
    {
        /// <summary>
        /// Keys and values are stored trimmed; a key that appears more than once keeps its last
        /// value.
        /// </summary>
        protected readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public GimFile() { }

        public GimFile(string path)
        {
            // Each line is split at its first '=', so a value may itself contain '='. Lines with
            // no '=', or starting with '=', are skipped.
            foreach (string line in File.ReadAllLines(path, QUANORO.Common.Base.GetFileEncodeType(path)))
            {
                int i = line.IndexOf('=');
                if (i > 0) Values[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
        }

        /// <summary>键值，缺省为空串</summary>
        protected string Get(string key)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : "";
        }

        protected int Num(string key)
        {
            string v = Get(key);
            // A missing key gives 0; any other non-integer text makes int.Parse throw.
            return v == "" ? 0 : int.Parse(v);
        }

        protected double Dbl(string key)
        {
            // A missing key reaches double.Parse as an empty string and throws, unlike Num, which
            // defaults to 0.
            return double.Parse(Get(key), CultureInfo.InvariantCulture);
        }

        /// <summary>`plural.NUM = n` 与 `single0 … single(n-1)`</summary>
        protected List<string> List(string plural, string single)
        {
            List<string> res = new List<string>();
            int n = Num(plural + ".NUM");
            // Missing indexed entries come back as empty strings, so the list always holds exactly
            // n items.
            for (int i = 0; i < n; i++) res.Add(Get(single + i));
            return res;
        }

        /// <summary>16 个按列存放的数（OpenGL 次序，m12-m14 为平移）；空串为单位矩阵</summary>
        public static Matrix3d Mat(string text)
        {
            if (text == "") return Matrix3d.Identity;
            string[] s = text.Split(',');
            double[] d = new double[16];
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    d[r * 4 + c] = double.Parse(s[c * 4 + r], CultureInfo.InvariantCulture);
            return new Matrix3d(d);
        }
    }

    /// <summary>工程文件 project.cbm：`SUBSYSTEM = f1.cbm`</summary>
    public class CBM : GimFile
    {
        public CBM(string path) : base(path) { }
        public string SubSystem { get { return Get("SUBSYSTEM"); } }
    }

    /// <summary>系统：`SECTIONS.NUM`、`SECTION<i>`（F2System 文件）</summary>
    public class F1System : GimFile
    {
        public F1System() { }
        public F1System(string path) : base(path) { }
        public IEnumerable<string> Sections { get { return List("SECTIONS", "SECTION"); } }
    }

    /// <summary>区段：`STRAINSECTIONS.NUM`、`STRAINSECTION<i>`（耐张段，F3System 文件）</summary>
    public class F2System : GimFile
    {
        public F2System(string path) : base(path) { }
        public IEnumerable<string> StrainSections { get { return List("STRAINSECTIONS", "STRAINSECTION"); } }
    }

    /// <summary>耐张段：`GROUPS.NUM`、`GROUP<i>`（F4System 组文件，第二行为 GROUPTYPE）</summary>
    public class F3System : GimFile
    {
        public F3System(string path) : base(path) { }
        public IEnumerable<string> Groups { get { return List("GROUPS", "GROUP"); } }
    }

    /// <summary>杆塔组：`TOWER`（杆塔设备 .cbm）、`BLHA = B,L,H,A`、`STRINGS.NUM`/`STRING<i>`、`BASES.NUM`/`BASE<i>`</summary>
    public class F4SystemTower : GimFile
    {
        public F4SystemTower(string path) : base(path) { }
        public string Tower { get { return Get("TOWER"); } }
        public Project.BLHA BLHA { get { return new Project.BLHA(Get("BLHA")); } }
        public int StringNum { get { return Num("STRINGS.NUM"); } }
        public IEnumerable<string> Strings { get { return List("STRINGS", "STRING"); } }
        public int BaseNum { get { return Num("BASES.NUM"); } }
        public IEnumerable<string> Bases { get { return List("BASES", "BASE"); } }
    }

    /// <summary>导线组：`SUBDEVICES.NUM`、`SUBDEVICE<i>`（首行 `TYPE = WIRE` 的子导线文件）</summary>
    public class F4SystemWire : GimFile
    {
        public F4SystemWire(string path) : base(path) { }
        public int SubDeviceNum { get { return Num("SUBDEVICES.NUM"); } }
        public IEnumerable<string> SubDevices { get { return List("SUBDEVICES", "SUBDEVICE"); } }
    }

    /// <summary>交叉跨越组（只读入）</summary>
    public class F4SystemCross : GimFile
    {
        public F4SystemCross(string path) : base(path) { }
    }
}
