using System;
using System.IO;
using LanvoDex.Attachments;
using LanvoDex.Widget;
using LanvoDex.General;
using LanvoDex.Graphics;

namespace Spire.PdfViewer.Forms
{
    /// <summary>
    /// Attachment information in PdfDocument.
    /// </summary>
    public class PdfDocumentAttachment
    {
        #region Private Fields
        PdfAttachment _attachment;
        float[] _matrix;
        byte[] _appearnceForm;
        byte[] _normalapAppearnceDown;
        byte[] _normalapAppearnceOff;
        string _fileName;
        string _description;
        string _mimeType;
        DateTime _creationTime;
        DateTime _modifyTime;
        byte[] _data;
        #endregion

        #region Public Properties
        /// <summary>
        /// File name of attachment.
        /// </summary>
        public string FileName
        {
            get
            {
                if (_attachment != null)
                {
                    _fileName = _attachment.FileName;
                }
                return _fileName;
            }
        }

        /// <summary>
        /// Description information of attachment.
        /// </summary>
        public string Description
        {
            get
            {
                if (_attachment != null)
                {
                    _description = _attachment.Description;
                }
                return _description;
            }
        }

        /// <summary>
        /// MimeType identify.
        /// </summary>
        public string MimeType
        {
            get
            {
                if (_attachment != null)
                {
                    _mimeType = _attachment.MimeType;
                }
                return _mimeType;
            }
            internal set
            {
                _mimeType = value;
            }
        }

        /// <summary>
        /// Creation time of attachment.
        /// </summary>
        public DateTime CreationTime
        {
            get
            {
                if (_attachment != null)
                {
                    _creationTime = _attachment.CreationDate;
                }
                return _creationTime;
            }
        }

        /// <summary>
        /// Modify time of attachment.
        /// </summary>
        public DateTime ModifyTime
        {
            get
            {
                if (_attachment != null)
                {
                    _modifyTime = _attachment.ModificationDate;
                }
                return _modifyTime;
            }
        }

        /// <summary>
        /// Binary data of attachment.
        /// </summary>
        public byte[] Data
        {
            get
            {
                if (_attachment != null)
                {
                    _data = _attachment.Data;
                }
                return _data;
            }
        }
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentAttachment"/> class.
        /// </summary>
        public PdfDocumentAttachment()
        {
        }

        /// <summary>
        /// Set attachment for current instance.
        /// </summary>
        /// <param name="attachment"><see cref="PdfAttachment"/> instance.</param>
        internal PdfDocumentAttachment(PdfAttachment attachment)
        {
            this._attachment = attachment;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Save the attachment as a file.
        /// </summary>
        /// <param name="filePath">File full path.</param>
        public void SaveAS(string filePath)
        {
            if (_attachment == null)
                return;
            byte[] data = _attachment.Data;
            FileStream st = new FileStream(filePath, FileMode.Create);
            st.Write(data, 0, data.Length);
            st.Flush();
            st.Close();
        }
        #endregion
    }
}
