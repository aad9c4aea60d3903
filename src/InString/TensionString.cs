/*
 * A plain holder of lengths, counts and spacings that callers set and read; it has no logic or
 * checks, so any value, zero or negative included, is kept as given.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace QUANORO.InString
{
    class TensionString
    {
        public double UpFittingL { get; set; }
        public double DownFittingL { get; set; }
        public int SplitNum { get; set; }
        public double SplitSpace { get; set; }
        public double InsulatorL { get; set; }
        public int ArmNum { get; set; }
        public double ArmSpace { get; set; }
    }
}
