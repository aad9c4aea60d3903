// Stand-in for AutoCAD (Autodesk.AutoCAD.LayerManager): placeholder so `using` compiles; not Autodesk's code.
namespace Autodesk.AutoCAD.LayerManager
{
    internal static partial class LayerManagerPlaceholder { }
}
