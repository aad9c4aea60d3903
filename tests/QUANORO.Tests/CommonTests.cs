using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using QUANORO.Common;
using Xunit;

namespace QUANORO.Tests
{
    /// <summary>Validator, ViewTableTools.ZoomExtens and Base.DistanceLabel without a GUID.</summary>
    public class CommonTests
    {
        [Fact]
        public void IsInteger_TakesSignedAsciiDigitsOnly()
        {
            Assert.True(Validator.IsInteger("2019"));
            Assert.True(Validator.IsInteger("-3"));
            Assert.False(Validator.IsInteger("12.5"));
            Assert.False(Validator.IsInteger(""));
            Assert.False(Validator.IsInteger("5月"));
            // Full-width digits: Convert.ToDouble, which DWGS2Z calls next, cannot read them.
            Assert.False(Validator.IsInteger("２０１９"));
        }

        [Fact]
        public void IsMatch_FindsThePatternAnywhereInTheText()
        {
            Assert.True(Validator.IsMatch("图号:S1234S-05 ", @"S\d{3,}S-\S+"));
            Assert.False(Validator.IsMatch("S12S-05", @"S\d{3,}S-\S+"));
        }

        [Fact]
        public void ZoomExtens_ViewsTheExtentsOfModelSpace_AndLeavesAnEmptyDrawingsView()
        {
            Document doc = Drawing.Fresh();
            doc.Editor.SetCurrentView(new ViewTableRecord { CenterPoint = new Point2d(7, 7), Width = 1, Height = 1 });
            ViewTableTools.ZoomExtens(doc.Editor);
            Assert.Equal(new Point2d(7, 7), doc.Editor.GetCurrentView().CenterPoint);

            Database db = doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTableRecord ms = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                foreach (Entity e in new Entity[] { new Line(new Point3d(10, 20, 0), new Point3d(110, 70, 0)), new Circle(new Point3d(200, 100, 0), Vector3d.ZAxis, 5) })
                {
                    ms.AppendEntity(e);
                    tr.AddNewlyCreatedDBObject(e, true);
                }
                tr.Commit();
            }
            ViewTableTools.ZoomExtens(doc.Editor);

            ViewTableRecord view = doc.Editor.GetCurrentView();
            // Line (10,20)-(110,70) and circle r 5 at (200,100): X 10..205, Y 20..105.
            Assert.Equal(107.5, view.CenterPoint.X, 6);
            Assert.Equal(62.5, view.CenterPoint.Y, 6);
            Assert.Equal(195, view.Width, 6);
            Assert.Equal(85, view.Height, 6);
        }

        [Fact]
        public void DistanceLabel_WithoutGuid_GivesEachLineAndItsLabelTheirOwnGuid()
        {
            Document doc = Drawing.Fresh();
            Base.DistanceLabel(doc, new Point3d(0, 0, 0), new Point3d(3, 4, 0), 5.00049);
            Base.DistanceLabel(doc, new Point3d(0, 0, 0), new Point3d(6, 8, 0), 10);

            List<string> guids = new List<string>();
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                BlockTableRecord ms = (BlockTableRecord)tr.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead);
                foreach (ObjectId id in ms)
                {
                    Entity e = (Entity)tr.GetObject(id, OpenMode.ForRead);
                    DBDictionary dict = (DBDictionary)tr.GetObject(e.ExtensionDictionary, OpenMode.ForRead);
                    guids.Add(((DataTable)tr.GetObject(dict.GetAt("GUID"), OpenMode.ForRead)).GetCellAt(0, 0).ToString());
                    if (e is DBText) Assert.Equal(guids.Count == 2 ? "5.000m" : "10.000m", ((DBText)e).TextString);
                }
                tr.Commit();
            }
            // line, text, line, text: one GUID per pair, and not the empty one.
            Assert.Equal(4, guids.Count);
            Assert.Equal(guids[0], guids[1]);
            Assert.Equal(guids[2], guids[3]);
            Assert.NotEqual(guids[0], guids[2]);
            Assert.DoesNotContain(System.Guid.Empty.ToString(), guids);
        }
    }
}
