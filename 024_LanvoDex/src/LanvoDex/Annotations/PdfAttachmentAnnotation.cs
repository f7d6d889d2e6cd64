using System;
using System.IO;
using System.Drawing;

using LanvoDex.Actions;
using LanvoDex.General;
namespace LanvoDex.Annotations
{
	/// <summary>
	/// Represents annotation with a file attachment.
	/// </summary>
	public class PdfAttachmentAnnotation : PdfFileAnnotation
	{
		#region Fields
		private PdfAttachmentIcon icon;
		private PdfEmbeddedFileSpecification fileSpecification;
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the icon that is displayed when the annotation is closed.
		/// </summary>
		public PdfAttachmentIcon Icon
		{
			get { return this.icon; }
			set
			{
				this.icon = value;
				Dictionary.SetName("Name", this.icon.ToString());
			}
		}
		/// <summary>
		/// Gets or sets the name of the attached file.
		/// </summary>
		public override string FileName
		{
			get { return this.fileSpecification.FileName; }
			set
			{
				if (value == null) 
				{ throw new ArgumentNullException("FileName"); } 
				else if (value.Length == 0) 
				{ throw new ArgumentException("FileName"); } 
				else if (this.fileSpecification.FileName != value) 
				{ this.fileSpecification.FileName = value;}
			}
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <b>PdfAttachmentAnnotation</b> class with location of annotation and path to file.
		/// </summary>
		/// <param name="rectangle">Location of the annotation.</param>
		/// <param name="fileName">Path to file.</param>
		public PdfAttachmentAnnotation(RectangleF rectangle, string fileName) 
			: base(rectangle)
		{
			if (fileName == null) { throw new ArgumentNullException("fileName"); }
			this.fileSpecification = new PdfEmbeddedFileSpecification(fileName);
		}

		/// <summary>
		/// Initializes a new instance of the <b>PdfAttachmentAnnotation</b> class with location of annotation, name of the attached file and file data.
		/// </summary>
		/// <param name="rectangle">Location of the annotation.</param>
		/// <param name="fileName">Name of the attached file.</param>
		/// <param name="data">Data of the attached file.</param>
		public PdfAttachmentAnnotation(RectangleF rectangle, string fileName, byte[] data) 
			: base(rectangle)
		{
			if (fileName == null) { throw new ArgumentNullException("fileName"); }
			if (data == null) { throw new ArgumentNullException("data"); }
			this.fileSpecification = new PdfEmbeddedFileSpecification(fileName, data);
		}

		/// <summary>
		/// Initializes a new instance of the <b>PdfAttachmentAnnotation</b> class with location of annotation, name of the attached file and file stream.
		/// </summary>
		/// <param name="rectangle">Location of the annotation.</param>
		/// <param name="fileName">Name of the attached file.</param>
		/// <param name="stream">Stream of the attached file.</param>
		public PdfAttachmentAnnotation(RectangleF rectangle, string fileName, Stream stream) 
			: base(rectangle)
		{
			if (fileName == null) { throw new ArgumentNullException("fileName"); }
			if (stream == null) { throw new ArgumentNullException("stream"); }
			this.fileSpecification = new PdfEmbeddedFileSpecification(fileName, stream);
		}
		#endregion

		#region Methods
		protected override void Initialize()
		{
			base.Initialize();
			this.Dictionary.SetOrRemove("Subtype", new PdfName("FileAttachment"));
		}

		protected override void Save()
		{
			base.Save();
			this.Dictionary.SetOrRemove("FS", new PdfReference(this.fileSpecification));
		}
		#endregion
	}
}
