// Stand-in for AutoCAD (Autodesk.AutoCAD.ApplicationServices): plain replacement so QUANORO builds and runs; not Autodesk's code.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static partial class Application
    {
        private static readonly Dictionary<string, object> variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private static object acadApplication;

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        // COM 对象只保存菜单树
        public static object AcadApplication => acadApplication ?? (acadApplication = new Interop.ComApplication());

        public static void SetSystemVariable(string name, object value) { variables[name] = value; }
    }
}
