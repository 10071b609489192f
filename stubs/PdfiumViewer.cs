// Stand-in for PdfiumViewer (a PDF renderer built on a native library that Mono cannot load here). Only the
// members the program calls: PdfDocument reads a PDF file and counts its pages; PdfViewer shows the document's
// file name and page count, with Save and Print buttons that RefreshButtonStatus enables or disables.
// It renders no page.
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PdfiumViewer
{
    public class PdfDocument : IDisposable
    {
        private PdfDocument(string fileName, int pageCount)
        {
            FileName = fileName;
            PageCount = pageCount;
        }

        public string FileName { get; private set; }
        public int PageCount { get; private set; }

        public static PdfDocument Load(IWin32Window owner, string path)
        {
            string content = Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(path));
            if (!content.StartsWith("%PDF-"))
            {
                throw new IOException("File is not a PDF: " + path);
            }
            return new PdfDocument(path, Regex.Matches(content, @"/Type\s*/Page\b").Count);
        }

        public void Dispose() { }
    }

    public class PdfViewer : Control
    {
        private readonly ToolStrip toolStrip = new ToolStrip();
        private readonly ToolStripButton btnSave = new ToolStripButton("Save");
        private readonly ToolStripButton btnPrint = new ToolStripButton("Print");
        private readonly Label label = new Label();
        private PdfDocument document;

        public PdfViewer()
        {
            btnSave.Name = "btnSave";
            btnPrint.Name = "btnPrint";
            toolStrip.Items.AddRange(new ToolStripItem[] { btnSave, btnPrint });
            label.Dock = DockStyle.Fill;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            Controls.Add(label);
            Controls.Add(toolStrip);
        }

        public PdfDocument Document
        {
            get { return document; }
            set
            {
                document = value;
                label.Text = value == null ? "" : Path.GetFileName(value.FileName) + " (" + value.PageCount + ")";
            }
        }

        public void RefreshButtonStatus(bool save, bool print)
        {
            btnSave.Enabled = save;
            btnPrint.Enabled = print;
        }
    }
}
