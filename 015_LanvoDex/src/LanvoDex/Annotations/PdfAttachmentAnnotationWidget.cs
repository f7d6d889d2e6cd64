/*
 * Reads and updates an existing attachment annotation through its dictionary and a cross table.
 * Both FileName and Data first resolve the AP entry with the cross table's WriteObject and then
 * inspect that result's N entry, so the constructor must store both the dictionary and the cross
 * table before either getter runs.
 */
using System;
using System.Drawing;

namespace LanvoDex.Annotations
{
    /// <summary>
    /// Represents an attachment annotation widget in PDF documents.
    /// </summary>
    public class PdfAttachmentAnnotationWidget:PdfStyledAnnotationWidget
    {
        #region ivars

        private int front;
        /// <summary>
        /// Cross table passed to the constructor; FileName and Data use it to resolve the AP entry
        /// into a dictionary.
        /// </summary>
        private PdfCrossTable rectReference;
        private bool open=false;
        private PdfAttachmentIcon icon;

        #endregion

        #region class properties

        /// <summary>
        /// Gets or sets value, indicating the icon to be used in displaying the annotation.
        /// </summary>                                                                                      
        public PdfAttachmentIcon Icon
        {
            get { return icon; }
            set 
            {
                icon = value;
                // Stores the enum member's name text under Name, so the dictionary follows each
                // assignment.
                Dictionary.SetNameValue(PdfName.Name.Value, icon.ToString());
            }
        }

        /// <summary>
        /// Gets file name of attached file.
        /// </summary>
        public string FileName
        {
            get
            {
                // Falls back in order: N as a string, then the F name when FS is absent, then the
                // FS text with '/' trimmed from both ends, then F again when FS is not a string.
                PdfObjectDictionary apDict = rectReference.WriteObject(Dictionary.GetEntry(PdfName.AP.Value)) as PdfObjectDictionary;
                PdfString name = apDict.GetEntry(PdfName.N.Value) as PdfString;
                if (name != null)
                    return name.GetText().ToString();
                if (!Dictionary.ContainsName(PdfName.FS.Value))
                    return PdfName.F.Value;
                name = Dictionary.GetEntry(PdfName.FS.Value) as PdfString;
                if (name != null)
                    return name.GetText().ToString().Trim(new char[]{'/'});
                return PdfName.F.Value;
            }
        }
        /// <summary>
        /// Get attached file bytes array.
        /// </summary>
        public byte[] Data
        {
            get
            {
                PdfObjectDictionary apDict = rectReference.WriteObject(Dictionary.GetEntry(PdfName.AP.Value)) as PdfObjectDictionary;
                PdfObjectDictionary normal = apDict.GetEntry(PdfName.N.Value) as PdfObjectDictionary;
                // Bytes are returned only when N is a dictionary whose FS entry is an indirect
                // entry; any other shape yields null.
                if (normal == null)
                    return null;
                IndirectObjectEntry entry = normal.GetEntry(PdfName.FS.Value) as IndirectObjectEntry;
                if (entry != null)
                {
                    (entry.GetOrCreateObject() as PdfStream).WriteReferencedObjects();
                    return (entry.GetOrCreateObject() as PdfStream).Bytes;
                }
                return null;
            }
        }

        #endregion

        #region ctor

        internal PdfAttachmentAnnotationWidget(PdfObjectDictionary Page, PdfCrossTable Document, RectangleF bounds, string text)
            : base(Page, Document)
        {
            // Checked before Dictionary is replaced by the passed page dictionary.
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            Dictionary = Page;
            rectReference = Document;
            Text = text;
        }

        #endregion

    }
}
