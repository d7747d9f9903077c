// Stand-in for Word's object model (Microsoft.Office.Interop.Word): the application, its open
// documents and the selection of the active one. See Document.cs for the document model.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Word itself. It is also the service provider through which the add-in host hands the
    /// application to the add-in (see the VSTO stand-in's AddInBase).
    /// </summary>
    public partial class Application : IServiceProvider
    {
        internal Document Active;

        public Application()
        {
            Documents = new Documents(this);
        }

        public Documents Documents { get; private set; }

        public WdWindowState WindowState { get; set; }

        public Document ActiveDocument
        {
            get
            {
                if (Active == null)
                {
                    throw new COMException("This command is not available because no document is open.");
                }
                return Active;
            }
        }

        /// <summary>The selection of the active document.</summary>
        public Selection Selection
        {
            get { return ActiveDocument.Selection; }
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return serviceType.IsInstanceOfType(this) ? this : null;
        }
    }

    public partial class Documents
    {
        internal readonly List<Document> List = new List<Document>();
        private readonly Application app;
        private int untitled;

        internal Documents(Application app)
        {
            this.app = app;
        }

        public int Count
        {
            get { return List.Count; }
        }

        /// <summary>Opens a text file (the file's lines become paragraphs) and activates it.</summary>
        public Document Open(object FileName, object ConfirmConversions = null, object ReadOnly = null,
            object AddToRecentFiles = null, object PasswordDocument = null, object PasswordTemplate = null,
            object Revert = null, object WritePasswordDocument = null, object WritePasswordTemplate = null,
            object Format = null, object Encoding = null, object Visible = null)
        {
            string path = Path.GetFullPath(FileName.ToString());
            Document doc = List.Find(d => d.FullName == path);
            if (doc == null)
            {
                doc = new Document(app, Path.GetFileName(path), Path.GetDirectoryName(path), File.ReadAllText(path));
                List.Add(doc);
            }
            doc.Activate();
            return doc;
        }

        /// <summary>A new empty document, activated.</summary>
        public Document Add(object Template = null, object NewTemplate = null, object DocumentType = null, object Visible = null)
        {
            Document doc = new Document(app, "Document" + (++untitled), "", "");
            List.Add(doc);
            doc.Activate();
            return doc;
        }

        /// <summary>Closes every document without saving it.</summary>
        public void Close(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null)
        {
            foreach (Document doc in List.ToArray())
            {
                doc.Close(SaveChanges);
            }
        }

        internal void Remove(Document doc)
        {
            List.Remove(doc);
            if (app.Active == doc)
            {
                app.Active = List.Count > 0 ? List[List.Count - 1] : null;
            }
        }
    }
}
