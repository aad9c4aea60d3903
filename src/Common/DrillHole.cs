/*
 * Draws a borehole at (X, Y) as a stack of vertical cylinders of radius 0.5, one per geological
 * layer, each coloured by its layer type. Each GeoLayer's Depth is cumulative, measured down from
 * the top Elevation. Each layer therefore spans from the previous layer's depth to its own, so
 * GeoLayers must be in order of increasing depth.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace QUANORO.Common
{
    public class DrillHole
    {
        public string ID { get; set; }
        public double Elevation { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public List<GeoLayer> GeoLayers { get; set; }

        public void Draw()
        {
            // A null GeoLayers throws here; an empty list draws nothing.
            for (int i = 0; i < GeoLayers.Count; i++)
            {
                // A layer type not listed below leaves co null, and that null is passed to the
                // cylinder.
                Color co = null;
                switch (GeoLayers[i].Type)
                {
                    case GeoLayerType.Fentu1: co = Color.FromRgb(255, 105, 180); break;
                    case GeoLayerType.Fentu: co = Color.FromRgb(255, 0, 255); break;
                    case GeoLayerType.Xisha: co = Color.FromRgb(255, 255, 0); break;
                    case GeoLayerType.Fennian: co = Color.FromRgb(255, 0, 0); break;
                    case GeoLayerType.Niantu: co = Color.FromRgb(0, 191, 255); break;
                }
                Point3d pt = new Point3d();
                if (i == 0)
                {
                    // Each cylinder hangs from the top of its layer (Draw.Cylinder takes the top
                    // centre) down to the layer's bottom, Elevation - Depth. For example, depths 2
                    // and 5 give heights 2 and 3.
                    pt = new Point3d(X, Y, Elevation);
                    QUANORO.Draw.Cylinder(pt, GeoLayers[i].Depth, 0.5, co);
                }
                else
                {
                    pt = new Point3d(X, Y, Elevation - GeoLayers[i - 1].Depth);
                    // The height is the depth difference, so two equal depths give a height of
                    // zero.
                    QUANORO.Draw.Cylinder(pt, GeoLayers[i].Depth - GeoLayers[i - 1].Depth, 0.5, co);
                }
            }
        }
    }

    public class GeoLayer
    {
        public double Depth { get; set; }
        public GeoLayerType Type { get; set; }
    }
}
