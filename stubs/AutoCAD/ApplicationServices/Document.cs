// Stand-in for AutoCAD (Autodesk.AutoCAD.ApplicationServices): plain replacement so QUANORO builds and runs; not Autodesk's code.
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public sealed partial class Document
    {
        internal Document(Database database)
        {
            Database = database;
            Editor = new Editor(this);
            TransactionManager = new TransactionManager(database);
        }

        public Database Database { get; }
        public Editor Editor { get; }
        public TransactionManager TransactionManager { get; }

        /// <summary>
        /// Returns a lock that locks nothing, whereas in AutoCAD the document stays locked until
        /// the returned lock is disposed.
        /// </summary>
        public DocumentLock LockDocument() => new DocumentLock();

        // AutoCAD 自己的命令 (如 -VIEW) 不重建: 只把送往命令行的字符串写到标准输出
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            Console.WriteLine(command);
        }

        public void CloseAndSave(string fileName)
        {
            Database.SaveAs(fileName, DwgVersion.Current);
            Application.DocumentManager.Close(this);
        }

        public void CloseAndDiscard() { Application.DocumentManager.Close(this); }
    }

    public sealed partial class DocumentLock : DisposableWrapper
    {
        internal DocumentLock() { }
    }

    public sealed partial class TransactionManager : DatabaseServices.TransactionManager
    {
        internal TransactionManager(Database database) : base(database) { }
    }
}
