// Stand-in for AutoCAD (Autodesk.AutoCAD.Interop.Common): placeholder so `using` compiles; not Autodesk's code.
namespace Autodesk.AutoCAD.Interop.Common
{
    internal static partial class InteropCommonPlaceholder { }
}
