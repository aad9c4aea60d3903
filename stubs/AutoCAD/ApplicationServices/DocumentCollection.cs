// Stand-in for AutoCAD (Autodesk.AutoCAD.ApplicationServices): plain replacement so QUANORO builds and runs; not Autodesk's code.
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public sealed partial class DocumentCollection
    {
        private readonly List<Document> documents = new List<Document>();   // 打开的顺序
        private readonly List<Document> activated = new List<Document>();   // 最近激活的在最后

        internal DocumentCollection() { }

        // 工作数据库跟随活动文档
        public Document MdiActiveDocument
        {
            get { return activated.Count == 0 ? null : activated[activated.Count - 1]; }
            set
            {
                activated.Remove(value);
                if (value != null) activated.Add(value);
                HostApplicationServices.WorkingDatabase = MdiActiveDocument?.Database;
            }
        }

        /// <summary>
        /// forReadOnly is ignored here, whereas AutoCAD opens the drawing read-only when it is
        /// true.
        /// </summary>
        public Document Open(string fileName, bool forReadOnly)
        {
            Database db = new Database(false, true);
            db.ReadDwgFile(fileName, FileShare.ReadWrite, true, "");
            return Add(new Document(db));
        }

        /// <summary>
        /// The template name is ignored, and the drawing starts empty, whereas AutoCAD creates the
        /// new drawing from that template file.
        /// </summary>
        public Document Add(string template) => Add(new Document(new Database(true, true)));

        private Document Add(Document doc)
        {
            documents.Add(doc);
            MdiActiveDocument = doc;
            return doc;
        }

        // 关闭后, 之前的活动文档重新成为活动文档
        internal void Close(Document doc)
        {
            documents.Remove(doc);
            activated.Remove(doc);
            MdiActiveDocument = MdiActiveDocument;
        }
    }
}
