// The file specification that embeds the file's bytes (ISO 32000 7.11.4): base of PdfAttachment (015
// PdfAttachmentCollection, which lists it in the /EmbeddedFiles name tree and reads Description, MimeType and the
// dates back from a loaded file) and of 024 PdfAttachmentAnnotation's /FS entry. Held by no folder (015
// EmbeddedFileSpecification.cs is only its inner /EmbeddedFile stream, on the other object model); written from
// those callers over PdfFileSpecificationBase, whose dictionary calls Save() when it is written.
using System;
using System.IO;

namespace LanvoDex.General
{
    public class PdfEmbeddedFileSpecification : PdfFileSpecificationBase
    {
        private string fileName;
        private string description = string.Empty;
        private string mimeType = string.Empty;
        private DateTime creationDate = DateTime.Now;
        private DateTime modificationDate = DateTime.Now;
        private byte[] data;
        private string filePath;
        private ContentStream embeddedFile;

        public PdfEmbeddedFileSpecification(string fileName) : base(fileName)
        {
            this.filePath = fileName;
            this.FileName = Path.GetFileName(fileName);
        }

        public PdfEmbeddedFileSpecification(string fileName, byte[] data) : this(fileName)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            this.data = data;
        }

        public PdfEmbeddedFileSpecification(string fileName, Stream stream) : this(fileName)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            this.data = ContentStream.ReadAllBytes(stream);
        }

        public override string FileName
        {
            get { return this.fileName; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("FileName");
                if (value.Length == 0)
                    throw new ArgumentException("FileName");
                this.fileName = value;
            }
        }

        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        public string MimeType
        {
            get { return this.mimeType; }
            set { this.mimeType = value; }
        }

        public DateTime CreationDate
        {
            get { return this.creationDate; }
            set { this.creationDate = value; }
        }

        public DateTime ModificationDate
        {
            get { return this.modificationDate; }
            set { this.modificationDate = value; }
        }

        public byte[] Data
        {
            get
            {
                if (this.data == null && this.filePath != null && File.Exists(this.filePath))
                    this.data = File.ReadAllBytes(this.filePath);
                return this.data;
            }
            set { this.data = value; }
        }

        // Fills the specification (/F, /UF, /Desc, /EF) and its /EmbeddedFile stream (/Subtype = MIME type,
        // /Params with /Size and the dates) when the dictionary is written.
        protected override void Save()
        {
            if (this.embeddedFile == null)
            {
                this.embeddedFile = new ContentStream();
                this.embeddedFile.SetName("Type", "EmbeddedFile");
            }
            byte[] bytes = this.Data ?? new byte[0];
            this.embeddedFile.SetBytes(bytes);
            if (!string.IsNullOrEmpty(this.mimeType))
                this.embeddedFile.SetName("Subtype", this.mimeType);
            PdfDictionary parameters = new PdfDictionary();
            parameters.SetNumber("Size", bytes.Length);
            parameters.SetDateTime("CreationDate", this.creationDate);
            parameters.SetDateTime("ModDate", this.modificationDate);
            this.embeddedFile.SetProperty("Params", parameters);

            this.Dictionary.SetString("F", this.fileName);
            this.Dictionary.SetString("UF", this.fileName);
            if (!string.IsNullOrEmpty(this.description))
                this.Dictionary.SetString("Desc", this.description);
            PdfDictionary files = new PdfDictionary();
            files.SetProperty("F", new PdfReference(this.embeddedFile));
            this.Dictionary.SetProperty("EF", files);
        }
    }
}
