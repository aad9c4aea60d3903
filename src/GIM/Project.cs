/*
 * Typed views of GIM project data. BLHA parses geodetic "B,L,H,A" text. TowerDevice, Dev/Phm and
 * Wire read their files through GimFile and turn matrix strings into Matrix3d. Family, SolidModel
 * and WirePoint are plain holders filled by those readers. Dev builds its model list and Wire
 * reads both of its ends once, in their constructors.
 */
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.Geometry;

namespace GIM.Project
{
    /// <summary>大地坐标：纬度 B、经度 L（度）、高程 H（米）、方位角 A（度），文本 "B,L,H,A"</summary>
    public class BLHA
    {
        public BLHA(string text)
        {
            // The text needs at least four comma-separated numbers in invariant format; extra
            // fields are ignored, and fewer make the indexer throw.
            string[] s = text.Split(',');
            B = double.Parse(s[0], CultureInfo.InvariantCulture);
            L = double.Parse(s[1], CultureInfo.InvariantCulture);
            H = double.Parse(s[2], CultureInfo.InvariantCulture);
            A = double.Parse(s[3], CultureInfo.InvariantCulture);
        }
        public double B { get; set; }
        public double L { get; set; }
        public double H { get; set; }
        public double A { get; set; }
    }

    /// <summary>族参数文件（.fam，与同名 .dev 同在 DEV 目录）</summary>
    public class Family
    {
        public string Path { get; set; }
    }

    /// <summary>
    /// 设备（CBM 目录下的 .cbm）：`POINTER = x.dev`、`MATRIX = 16 个数`（放置矩阵，按列）、`BASEFAMILY = x.fam`。
    /// 族文件路径为 CBM 同级的 DEV 目录。
    /// </summary>
    public class TowerDevice : GimFile
    {
        public TowerDevice(string path) : base(path)
        {
            string fam = Get("BASEFAMILY");
            // The family file sits in a DEV folder beside the .cbm's parent folder: for
            // .../CBM/t.cbm with BASEFAMILY = a.fam the path is .../DEV/a.fam. An empty BASEFAMILY
            // leaves Path empty.
            BaseFamily = new Family { Path = fam == "" ? "" : System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(path)), "DEV", fam) };
        }
        public string Pointer { get { return Get("POINTER"); } }
        public Matrix3d Matrix { get { return Mat(Get("MATRIX")); } }
        public Family BaseFamily { get; private set; }
    }

    /// <summary>模型及其矩阵：DEV 中指向 .dev/.phm，PHM 中指向 MOD 目录的 .mod/.stl</summary>
    public class SolidModel
    {
        public string Model { get; set; }
        public Matrix3d Matrix { get; set; }
    }

    /// <summary>装配（.dev）：`SOLIDS.NUM = n`、`SOLID<i> = 文件`、`SOLIDMAT<i> = 16 个数`（按列）</summary>
    public class Dev : GimFile
    {
        public Dev(string path) : base(path)
        {
            ModelNum = Num("SOLIDS.NUM");
            for (int i = 0; i < ModelNum; i++)
                SolidModels.Add(new SolidModel { Model = Get("SOLID" + i), Matrix = Mat(Get("SOLIDMAT" + i)) });
        }
        public int ModelNum { get; private set; }
        public List<SolidModel> SolidModels { get; } = new List<SolidModel>();
    }

    /// <summary>物理模型（.phm），行格式同 .dev（NewCMD.GIMString 亦读此格式）</summary>
    public class Phm : Dev
    {
        public Phm(string path) : base(path) { }
    }

    /// <summary>导线设备（DEV 目录，只读入）</summary>
    public class WireDevice : GimFile
    {
        public WireDevice(string path) : base(path) { }
    }

    /// <summary>导线一端：`PTn.BLHA = B,L,H,A`，各子导线挂点矩阵 `PTn.MAT<i>`（相对塔位，按列）</summary>
    public class WirePoint
    {
        public BLHA BLHA { get; set; }
        public IList<Matrix3d> Matrixs { get; } = new List<Matrix3d>();
    }

    /// <summary>
    /// 子导线（CBM 目录，首行 `TYPE = WIRE`）：`POINTER = x.dev`、`SPLIT = 分裂数`、`K = 1/m`、
    /// `PT0.*`/`PT1.*` 两端（见 WirePoint）。
    /// </summary>
    public class Wire : GimFile
    {
        public Wire(string path) : base(path)
        {
            Pt0 = End("PT0");
            Pt1 = End("PT1");
        }
        private WirePoint End(string pt)
        {
            WirePoint p = new WirePoint { BLHA = new BLHA(Get(pt + ".BLHA")) };
            // Matrices are read from MAT0 upward until the first missing index, so numbering must
            // be contiguous; an end with no MAT0 gets an empty list.
            for (int i = 0; Values.ContainsKey(pt + ".MAT" + i); i++) p.Matrixs.Add(Mat(Get(pt + ".MAT" + i)));
            return p;
        }
        public string Pointer { get { return Get("POINTER"); } }
        public int Split { get { return Num("SPLIT"); } }
        /// <summary>
        /// K is parsed on every access and throws if the file has no K line.
        /// </summary>
        public double K { get { return Dbl("K"); } }
        public WirePoint Pt0 { get; private set; }
        public WirePoint Pt1 { get; private set; }
    }
}
