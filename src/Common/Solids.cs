/*
 * ChuanSolid parses a name and a 4x4 transform from two text lines, taking the third
 * space-separated token of each. The matrix token holds 16 comma-separated numbers, with the
 * translation at positions 12 to 14.
 */
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;

namespace QUANORO.Common
{
    class Chuan
    {
        public List<ChuanSolid> Solids { get; set; } = new List<ChuanSolid>();

        public int Nums { get { return Solids.Count; } }
    }

    class ChuanSolid
    {
        public ChuanSolid(string name_str, string mat_str)
        {
            this.Name = name_str.Split(' ')[2];
            var material = mat_str.Split(' ')[2];
            var mat = material.Split(',');
            double[] d = new double[16];
            // Fewer than 16 numbers leave the rest at zero; more than 16 throw.
            for (int i = 0; i <mat.Length; i++)
            {
                d[i] = double.Parse(mat[i]);
            }
            // The values are transposed into Matrix3d's row order, so d[12..14] fill the last
            // column as the translation.
            var dd = new double[]
            {
                d[0],d[4],d[8],d[12],
                d[1],d[5],d[9],d[13],
                d[2],d[6],d[10],d[14],
                d[3],d[7],d[11],d[15]
            };
            Matrix3d = new Matrix3d(dd);
            Translation = new Vector3d(d[12], d[13], d[14]);
        }

        public string Name { get; set; }
        public Matrix3d Matrix3d { get; set; }
        public Vector3d Translation { get; set; }
    }
}
