using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GIM.Project;
using Xunit;

namespace QUANORO.Tests
{
    /// <summary>The TIN TJDX draws from a .dat survey file.</summary>
    public class TinTests
    {
        // Reads a .dat file exactly as TJDX does (NewCMD.TriangleNet).
        static PointList Read(params string[] lines)
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, lines);
            PointList points = new PointList();
            using (StreamReader sr = new StreamReader(file))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    string[] str = line.Split(new char[] { ',' });
                    if (str[0] != "")
                        points.pointList.Add(new Point(float.Parse(str[2]), float.Parse(str[3]), float.Parse(str[4])));
                }
            }
            File.Delete(file);
            return points;
        }

        // Every triangle anticlockwise in plan, and no point strictly inside its circumcircle.
        static void AssertDelaunay(PointList points, TriangleList tris)
        {
            foreach (Triangle t in tris)
            {
                // relative to A, so that survey-sized coordinates keep their precision
                double bx = t.B.X - t.A.X, by = t.B.Y - t.A.Y, cx = t.C.X - t.A.X, cy = t.C.Y - t.A.Y;
                double d = 2 * (bx * cy - cx * by);
                Assert.True(d > 0);
                double ux = (cy * (bx * bx + by * by) - by * (cx * cx + cy * cy)) / d;
                double uy = (bx * (cx * cx + cy * cy) - cx * (bx * bx + by * by)) / d;
                double r2 = ux * ux + uy * uy;
                foreach (Point p in points.pointList)
                {
                    double px = p.X - t.A.X - ux, py = p.Y - t.A.Y - uy;
                    Assert.False(px * px + py * py < r2 * (1 - 1e-9), "point inside a circumcircle");
                }
            }
        }

        // 2n - 2 - h triangles (h points on the convex hull and its edges, none repeated) whose areas add up to the hull's.
        static void AssertCoversHull(PointList points, TriangleList tris)
        {
            // hull by Andrew's monotone chain, keeping the points that lie on its edges
            List<Point> sorted = points.pointList.OrderBy(p => p.X).ThenBy(p => p.Y).ToList(), hull = new List<Point>();
            foreach (List<Point> pass in new[] { sorted, Enumerable.Reverse(sorted).ToList() })
            {
                int start = hull.Count;
                foreach (Point p in pass)
                {
                    while (hull.Count >= start + 2 && Cross(hull[hull.Count - 2], hull[hull.Count - 1], p) < 0) hull.RemoveAt(hull.Count - 1);
                    hull.Add(p);
                }
                hull.RemoveAt(hull.Count - 1);
            }
            double hullArea = 0;
            for (int i = 0; i < hull.Count; i++) hullArea += Cross(hull[0], hull[i], hull[(i + 1) % hull.Count]) / 2;
            Assert.Equal(2 * points.pointList.Count - 2 - hull.Count, tris.Count);
            Assert.Equal(hullArea, tris.Sum(t => Cross(t.A, t.B, t.C) / 2), 6);
        }

        static double Cross(Point a, Point b, Point c)
        {
            return ((double)b.X - a.X) * ((double)c.Y - a.Y) - ((double)b.Y - a.Y) * ((double)c.X - a.X);
        }

        [Fact]
        public void TJDX_SquareWithItsCentre_GivesFourTrianglesAroundTheCentre()
        {
            PointList points = Read("1,,0,0,10", "2,,10,0,11", "", ",,99,99,99", "3,,10,10,12", "4,,0,10,13", "5,,5,5,20");
            Assert.Equal(5, points.pointList.Count);

            TriangleList tris = new Construction_TIN(points).Triangle_const();

            Assert.Equal(4, tris.Count);
            Point centre = points.pointList[4];
            for (int i = 0; i < tris.Count; i++)
                Assert.Contains(centre, new[] { tris[i].A, tris[i].B, tris[i].C });
            // every point used, carried with its Z
            Assert.Equal(points.pointList.OrderBy(p => p.Z), tris.SelectMany(t => new[] { t.A, t.B, t.C }).Distinct().OrderBy(p => p.Z));
            AssertDelaunay(points, tris);
        }

        [Fact]
        public void IrregularSurvey_IsDelaunayAndCoversTheWholeHull()
        {
            // Large survey coordinates; 9 points, 5 of them on the convex hull: 2n - 2 - h = 11 triangles.
            PointList points = Read("1,,500000,3400000,1", "2,,500040,3400002,2", "3,,500052,3400030,3", "4,,500020,3400050,4",
                "5,,499990,3400028,5", "6,,500015,3400012,6", "7,,500030,3400020,7", "8,,500010,3400030,8", "9,,500036,3400036,9");

            TriangleList tris = new Construction_TIN(points).Triangle_const();

            Assert.Equal(11, tris.Count);
            AssertDelaunay(points, tris);
            AssertCoversHull(points, tris);

            // A 6 x 6 grid at 5 m turned 30°, rounded to the mm: the hull's edges hold nearly collinear points,
            // whose slivers (notches of 0.2 mm and less) must be there too: 60 triangles.
            List<string> grid = new List<string>();
            for (int i = 0; i < 6; i++)
                for (int j = 0; j < 6; j++)
                    grid.Add(string.Format(CultureInfo.InvariantCulture, "r{0}{1},,{2:F3},{3:F3},{4:F3}", i, j,
                        100 + 5 * i * Math.Cos(Math.PI / 6) - 5 * j * Math.Sin(Math.PI / 6), 200 + 5 * i * Math.Sin(Math.PI / 6) + 5 * j * Math.Cos(Math.PI / 6), 45 + 0.1 * i));
            points = Read(grid.ToArray());
            tris = new Construction_TIN(points).Triangle_const();
            Assert.Equal(60, tris.Count);
            AssertCoversHull(points, tris);

            // (11,12) lies 0.05 inside the hull edge (19,7)-(0,19): its thin triangle must be there too.
            points = Read("1,,19,7,0", "2,,11,12,0", "3,,2,9,0", "4,,0,19,0");
            tris = new Construction_TIN(points).Triangle_const();
            Assert.Equal(3, tris.Count);
            AssertDelaunay(points, tris);
        }

        [Fact]
        public void NothingToTriangulate_GivesNull()
        {
            Assert.Null(new Construction_TIN(Read()).Triangle_const());
            Assert.Null(new Construction_TIN(Read("1,,0,0,0", "2,,5,5,0")).Triangle_const());
            // three rows but two places in plan
            Assert.Null(new Construction_TIN(Read("1,,0,0,0", "2,,5,5,0", "3,,5,5,1")).Triangle_const());
            Assert.Null(new Construction_TIN(Read("1,,0,0,0", "2,,1,2,0", "3,,2,4,0", "4,,3,6,0")).Triangle_const());
        }
    }
}
