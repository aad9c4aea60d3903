// Stand-in for AutoCAD (Autodesk.AutoCAD.Runtime): plain replacement so QUANORO builds and runs; not Autodesk's code.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    [Flags]
    public enum CommandFlags
    {
        Modal = 0, Transparent = 1, UsePickSet = 2, Redraw = 4, NoPerspective = 8, NoMultiple = 16, NoTileMode = 32,
        NoPaperSpace = 64, NoOem = 256, Undefined = 512, InProgress = 1024, Defun = 2048, NoNewStack = 65536,
        NoInternalLock = 131072, DocReadLock = 524288, DocExclusiveLock = 1048576, Session = 2097152,
        Interruptible = 4194304, NoHistory = 8388608, NoUndoMarker = 16777216, NoBlockEditor = 33554432
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed partial class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) : this(globalName, CommandFlags.Modal) { }
        public CommandMethodAttribute(string globalName, CommandFlags flags) { GlobalName = globalName; Flags = flags; }
        public string GlobalName { get; }
        public CommandFlags Flags { get; }
    }

    public abstract partial class DisposableWrapper : IDisposable
    {
        protected DisposableWrapper() { }
        public bool IsDisposed { get; private set; }
        public virtual void Dispose() { IsDisposed = true; }
    }

    public abstract partial class RXObject : DisposableWrapper
    {
        protected RXObject() { }
        public virtual object Clone() => MemberwiseClone();
    }
}
