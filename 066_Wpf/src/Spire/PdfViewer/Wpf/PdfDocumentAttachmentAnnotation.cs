/*
 * Wraps an attachment annotation widget so the WPF viewer can show its file name, text, position,
 * colour, icon and embedded bytes. Each getter re-reads its value from the widget when one is
 * attached and stores it in a backing field. Without a widget, as after the public parameterless
 * constructor, getters return those fields' defaults: null strings and data, a zero point and an
 * all-zero colour. PageIndex is the only value stored directly, and only code in the same assembly
 * can set it. SaveAs writes the bytes that Data yields to a file.
 */
using System.Windows;
using System.IO;
using System.Windows.Media;
using System.Windows.Controls;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

namespace Spire.PdfViewer.Wpf
{
    
    public class PdfDocumentAttachmentAnnotation
    {

        #region private fields

        private PdfDocumentViewer viewer;
        private PdfAttachmentAnnotationWidget widget;
        private PdfDocumentSource document;
        private string fileName;
        private string text;
        private int pageIndex;
        private Point location;
        private Color color;
        private PdfDocumentAttachmentIcon icon;
        private byte[] data;

        #endregion
        #region ctor
        /// <summary>
        /// Leaves the widget, document and viewer null, so every getter returns its field's default
        /// and SaveAs does nothing.
        /// </summary>
        public PdfDocumentAttachmentAnnotation()
        {
        }

        /// <summary>
        /// Only this constructor attaches a widget, which all the public getters then read from.
        /// </summary>
        internal PdfDocumentAttachmentAnnotation(
            PdfAttachmentAnnotationWidget widget,
            PdfDocumentSource document,
            PdfDocumentViewer viewer
            )
        {
            this.widget = widget;
            this.document = document;
            this.viewer = viewer;
        }

        #endregion

        #region internal members

        internal PdfDocumentViewer Viewer
        {
            get
            {
                return viewer;
            }
        }
        internal PdfDocumentSource Document
        {
            get
            {
                return document;
            }
        }

        #endregion

        #region public members

        /// <summary>
        /// Gets the name of the PdfAttachmentAnnotation.
        /// </summary>
        public string FileName
        {
            get
            {
                // The widget is read on every call, so the cached field only matters when there is
                // no widget.
                if (widget != null)
                {
                    fileName = widget.FileName;
                }
                return fileName;
            }
        }

        /// <summary>
        /// Gets the annotation text.
        /// </summary>
        /// <value>The annotation text.</value>
        public string Text
        {
            get
            {
                if (widget != null)
                {
                    text = widget.Text;
                }
                return text;
            }
        }

        public int PageIndex
        {
            get
            {
                return pageIndex;
            }
            internal set
            {
                pageIndex = value;
            }
        }

        public Point Location
        {
            get
            {
                if (widget != null)
                {
                    // The widget gives its location as a System.Drawing point, which is converted
                    // from PDF points to pixels before it becomes a WPF Point.
                    System.Drawing.PointF point = widget.Location;
                    PdfUnitConvertor convertor = new PdfUnitConvertor();
                    point = convertor.ConvertToPixels(point, PdfGraphicsUnit.Point);
                    location = new Point(point.X, point.Y);
                }
                return location;
            }
        }

        public Color Color
        {
            get
            {
                if (widget != null)
                {
                    // The widget colour is cast to System.Drawing.Color and then copied channel by
                    // channel, alpha included, into the WPF Color struct.
                    System.Drawing.Color drawingColor = (System.Drawing.Color)widget.Color;
                    color = new Color()
                    {
                        A = drawingColor.A,
                        R = drawingColor.R,
                        G = drawingColor.G,
                        B = drawingColor.B
                    };
                }
                return color;
            }
        }

        public PdfDocumentAttachmentIcon Icon
        {
            get
            {
                if (widget != null)
                {
                    // The cast maps the widget's icon value onto the viewer's own icon type.
                    icon = (PdfDocumentAttachmentIcon)widget.Icon;
                }
                return icon;
            }
        }

        /// <summary>
        /// Gets the data of the annotation.
        /// </summary>
        public byte[] Data
        {
            get
            {
                if (widget != null)
                {
                    data = widget.Data;
                }
                return data;
            }
        }

        /// <summary>
        /// Saves the embedded file of the attachment annotation to a file.
        /// </summary>
        /// <param name="filePath">Path where the attachment will be saved.</param>
        public void SaveAs(string filePath)
        {
            // With no widget this returns without creating a file.
            if (widget != null)
            {
                byte[] bytes = Data;
                // FileMode.Create makes a new file or overwrites an existing one at the path, and
                // the whole Data array is written.
                FileStream stream = new FileStream(filePath, FileMode.Create);
                stream.Write(bytes, 0, bytes.Length);
                stream.Flush();
                stream.Close();
            }
        }
        #endregion
    }
}
