// Stand-in for AutoCAD (Autodesk.AutoCAD.Interop.Core): placeholder so `using` compiles; not Autodesk's code.
namespace Autodesk.AutoCAD.Interop.Core
{
    internal static partial class InteropCorePlaceholder { }
}
