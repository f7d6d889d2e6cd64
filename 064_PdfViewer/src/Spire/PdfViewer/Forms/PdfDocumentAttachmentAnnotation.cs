using System.IO;
using LanvoDex;
using LanvoDex.Annotations;
using System.Drawing;
using LanvoDex.Graphics;

namespace Spire.PdfViewer.Forms
{
    /// <summary>
    /// Represents an attachment annotation in PDF document
    /// </summary>
    public class PdfDocumentAttachmentAnnotation
    {
        PdfDocumentViewer viewer;
        PdfDocument document;
        PdfAttachmentAnnotationWidget annotation;
        string fileName;
        string text;
        int pageIndex;
        PointF location;
        Color color;
        PdfDocumentAttachmentIcon icon;
        byte[] data;

        /// <summary>
        /// Initializes a new instance of PdfDocumentAttachmentAnnotation
        /// </summary>
        public PdfDocumentAttachmentAnnotation() { }

        internal PdfDocumentAttachmentAnnotation(PdfAttachmentAnnotationWidget annotation, PdfDocument document, PdfDocumentViewer viewer)
        {
            this.annotation = annotation;
            this.document = document;
            this.viewer = viewer;
        }

        internal PdfDocumentViewer Viewer
        { get { return viewer; } }

        internal PdfDocument Document
        { get { return document; } }



        /// <summary>
        /// Gets the attachment file's name
        /// </summary>
        public string FileName
        {
            get
            {
                if (annotation != null)
                {
                    fileName = annotation.FileName;
                }
                return fileName;
            }
        }

        /// <summary>
        /// Gets the text of the annotation
        /// </summary>
        public string Text
        {
            get
            {
                if (annotation != null)
                {
                    text = annotation.Text;
                }
                return text;
            }
        }

        /// <summary>
        /// Gets the annotation's index of the page that it occurs on
        /// </summary>
        public int PageIndex
        {
            get { return pageIndex; }
            internal set { pageIndex = value; }
        }

        /// <summary>
        /// Gets the location of the annotation in the page
        /// </summary>
        public PointF Location
        {
            get
            {
                if (annotation != null)
                {
                    location = annotation.Location;

                    PdfUnitConvertor unitCvtr = new PdfUnitConvertor();
                    location = unitCvtr.ConvertToPixels(location, PdfGraphicsUnit.Point);
                }
                return location;
            }
        }

        /// <summary>
        /// Gets the color of the annotation
        /// </summary>
        public Color Color
        {
            get
            {
                if (annotation != null)
                {
                    color = annotation.Color;
                }
                return color;
            }
        }

        /// <summary>
        /// Gets the icon of the annotation
        /// </summary>
        public PdfDocumentAttachmentIcon Icon
        {
            get
            { 
                if(annotation != null)
                {
                    icon = (PdfDocumentAttachmentIcon)annotation.Icon;
                }
                return icon;
            }
        }

        /// <summary>
        /// Gets the file's data
        /// </summary>
        public byte[] Data
        {
            get
            {
                if(annotation != null)
                {
                    data = annotation.Data;
                }
                return data;
            }
        }

        /// <summary>
        /// Saves the attachment file on the file system
        /// </summary>
        /// <param name="filePath">The file path to store the data</param>
        public void SaveAs(string filePath)
        {
            if (annotation != null)
            {
                byte[] ss = Data;
                FileStream fs = new FileStream(filePath, FileMode.Create);
                fs.Write(ss, 0, ss.Length);
                fs.Flush();
                fs.Close();
            }
        }
    }
}
