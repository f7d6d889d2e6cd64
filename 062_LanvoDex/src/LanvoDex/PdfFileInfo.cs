// Written from its callers (PdfDocumentBase.FileStructure, the document classes that read the
// file version and tagging, the cross table that writes the file): how the document file is
// written: PDF version, incremental update, cross-reference form, tagging.
namespace LanvoDex
{
    /// <summary>
    /// The structure of the document file.
    /// </summary>
    public class PdfFileInfo
    {
        private PdfVersion version = PdfVersion.Version1_5;
        private bool incrementalUpdate = true;
        private PdfCrossReferenceType crossReferenceType = PdfCrossReferenceType.CrossReferenceTable;
        private bool taggedPdf;

        /// <summary>
        /// Gets or sets the PDF version the file is written with.
        /// </summary>
        public PdfVersion Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Gets or sets whether a loaded file is saved by appending the changes to it.
        /// </summary>
        public bool IncrementalUpdate
        {
            get { return incrementalUpdate; }
            set { incrementalUpdate = value; }
        }

        /// <summary>
        /// Gets or sets the form of the cross-reference section.
        /// </summary>
        public PdfCrossReferenceType CrossReferenceType
        {
            get { return crossReferenceType; }
            set { crossReferenceType = value; }
        }

        /// <summary>
        /// Gets or sets whether the document is tagged.
        /// </summary>
        public bool TaggedPdf
        {
            get { return taggedPdf; }
            set { taggedPdf = value; }
        }

        /// <summary>
        /// True while the document reads these values from its file.
        /// </summary>
        internal bool LoadFile { get; set; }

        /// <summary>
        /// The document these values belong to.
        /// </summary>
        internal PdfDocumentBase DocumentBase { get; set; }
    }
}
