/*
 * Reads a binary STL file into a name and a list of triangles. The constructor reads the whole
 * file at once: an 80-byte header, a four-byte triangle count, then one 50-byte record per
 * triangle. Triangle.Read and Coordinate.Read decode these records in file order. Every
 * coordinate, normals included, is divided by 1000 as it is read.
 */
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace QUANORO.Common
{
    class SharpSTL
    {
        private List<Triangle> triangle;

        public SharpSTL(string path)
        {
            ReadFile(path);
        }

        public string Name { get; set; }

        public List<Triangle> Triangles
        {
            get
            {
                // The list is created on first use, so ReadFile can add to it through this
                // property.
                if (triangle is null)
                {
                    triangle = new List<Triangle>();
                }
                return triangle;
            }
        }
        private void ReadFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException("文件不存在");
            }

            var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            var reader = new BinaryReader(fs);
            try
            {
                // Read header (80 bytes character)
                var buffer = new byte[1024];
                reader.Read(buffer, 0, 80);
                // Only the first 80 bytes of the buffer are filled; the zero bytes after them are
                // stripped by the Replace.
                Name = Encoding.Default.GetString(buffer).Replace("\0", "").TrimEnd();

                // Read number of triangles (1 x 4 bytes unsigned int)
                var numberOfTriangles = (int)reader.ReadUInt32();

                // Validate binary file
                if (reader.BaseStream.Length != (numberOfTriangles * 50) + 84)
                {
                    // A file passes only if its length is exactly 84 plus 50 per triangle, for
                    // example 184 bytes for 2 triangles.
                    throw new InvalidDataException("STL文件长度无效");
                }

                for (var i = 0; i < numberOfTriangles; i++)
                {
                    Triangles.Add(Triangle.Read(reader));
                }
            }
            finally
            {
                // The streams are closed also when the file is invalid or cut short.
                reader.Close();
                fs.Close();
                fs.Dispose();
            }
        }
    }

    /// <summary>
    /// Read takes three little-endian 32-bit floats, 12 bytes in all, as X, Y and Z, each divided
    /// by 1000, so 2500 becomes 2.5.
    /// </summary>
    public struct Coordinate
    {
        public float X, Y, Z;

        internal static Coordinate Read(BinaryReader reader)
        {
            return new Coordinate
            {
                X = reader.ReadSingle() / 1000,
                Y = reader.ReadSingle() / 1000,
                Z = reader.ReadSingle() / 1000
            };
        }


    }

    public class Triangle
    {
        public Vector3d NormalVector { get; set; }

        public Point3d Vertex1 { get; set; }
        public Point3d Vertex2 { get; set; }
        public Point3d Vertex3 { get; set; }

        public int Attributes { get; set; }

        /// <summary>
        /// Consumes exactly one 50-byte record: the normal and three vertices at 12 bytes each,
        /// then a two-byte attribute count.
        /// </summary>
        internal static Triangle Read(BinaryReader reader)
        {
            Triangle t = new Triangle();

            Coordinate c = Coordinate.Read(reader);
            t.NormalVector = new Vector3d(c.X, c.Y, c.Z);

            Coordinate v1 = Coordinate.Read(reader);
            Coordinate v2 = Coordinate.Read(reader);
            Coordinate v3 = Coordinate.Read(reader);
            t.Vertex1 = new Point3d(v1.X, v1.Y, v1.Z);
            t.Vertex2 = new Point3d(v2.X, v2.Y, v2.Z);
            t.Vertex3 = new Point3d(v3.X, v3.Y, v3.Z);

            t.Attributes = reader.ReadUInt16();

            return t;
        }
    }
}
