// Stand-in for AutoCAD (Autodesk.AutoCAD.Colors): plain replacement so QUANORO builds and runs; not Autodesk's code.
using System;

namespace Autodesk.AutoCAD.Colors
{
    /// <summary>
    /// Only five ColorMethod members exist here; AutoCAD also has ByPen, Foreground, LayerOff and
    /// LayerFrozen.
    /// </summary>
    public enum ColorMethod { ByLayer = 192, ByBlock = 193, ByColor = 194, ByAci = 195, None = 200 }

    public sealed partial class Color
    {
        private readonly short index;
        private readonly byte r, g, b;

        private Color(ColorMethod method, short index, byte r, byte g, byte b)
        { ColorMethod = method; this.index = index; this.r = r; this.g = g; this.b = b; }

        public static Color FromColorIndex(ColorMethod colorMethod, short colorIndex) =>
            new Color(colorMethod, colorMethod == ColorMethod.ByLayer ? (short)256 : colorMethod == ColorMethod.ByBlock ? (short)0
                : colorMethod == ColorMethod.None ? (short)257 : colorIndex, 0, 0, 0);

        public static Color FromRgb(byte red, byte green, byte blue) => new Color(ColorMethod.ByColor, 0, red, green, blue);

        public ColorMethod ColorMethod { get; }
        // 真彩色取最接近的 ACI 号
        public short ColorIndex
        {
            get
            {
                if (ColorMethod != ColorMethod.ByColor) return index;
                short best = 1; int bestD = int.MaxValue;
                for (short i = 1; i < 256; i++)
                {
                    int[] c = Aci(i);
                    int d = (c[0] - r) * (c[0] - r) + (c[1] - g) * (c[1] - g) + (c[2] - b) * (c[2] - b);
                    if (d < bestD) { bestD = d; best = i; }
                }
                return best;
            }
        }
        public byte Red => ColorMethod == ColorMethod.ByColor ? r : (byte)Aci(index)[0];
        public byte Green => ColorMethod == ColorMethod.ByColor ? g : (byte)Aci(index)[1];
        public byte Blue => ColorMethod == ColorMethod.ByColor ? b : (byte)Aci(index)[2];

        // ACI 调色板: 1-9 标准色, 10-249 每 15° 一个色相 × 5 个亮度 × (全饱和/半饱和), 250-255 灰阶
        private static int[] Aci(int i)
        {
            if (i < 1 || i > 255) return new[] { 0, 0, 0 };
            if (i < 10)
                return new int[][] { new[] { 255, 0, 0 }, new[] { 255, 255, 0 }, new[] { 0, 255, 0 }, new[] { 0, 255, 255 }, new[] { 0, 0, 255 },
                    new[] { 255, 0, 255 }, new[] { 255, 255, 255 }, new[] { 128, 128, 128 }, new[] { 192, 192, 192 } }[i - 1];
            if (i >= 250) { int v = new[] { 51, 80, 105, 130, 190, 255 }[i - 250]; return new[] { v, v, v }; }
            double max = new[] { 255, 204, 153, 127, 76 }[(i % 10) / 2], min = i % 2 == 1 ? max / 2 : 0;
            double h = (i / 10 - 1) * 15 / 60.0, f = h - Math.Floor(h), up = min + (max - min) * f, down = max - (max - min) * f;
            double[] rgb;
            switch ((int)h)
            {
                case 0: rgb = new[] { max, up, min }; break;
                case 1: rgb = new[] { down, max, min }; break;
                case 2: rgb = new[] { min, max, up }; break;
                case 3: rgb = new[] { min, down, max }; break;
                case 4: rgb = new[] { up, min, max }; break;
                default: rgb = new[] { max, min, down }; break;
            }
            return new[] { (int)rgb[0], (int)rgb[1], (int)rgb[2] };
        }
    }
}
