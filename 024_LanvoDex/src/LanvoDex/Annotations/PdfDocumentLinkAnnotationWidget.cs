using System.Drawing;

using LanvoDex.Graphics;
using LanvoDex.General;
namespace LanvoDex.Annotations
{
	/// <summary>
	/// Represents a widget annotation for a document link annotation (in the document).
	/// </summary>
	public class PdfDocumentLinkAnnotationWidget : PdfStyledAnnotationWidget
	{
		#region Fields
		private PdfCrossTable crossTable;
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets destination view of document.
		/// </summary>
		/// <value>destination view of document.</value>
		public PdfDestination Destination
		{
			set{ this.Dictionary.SetProperty("Dest", value);}
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <b>PdfDocumentLinkAnnotationWidget</b> class.
		/// </summary>
		/// <param name="childDictionary">The child dictionary for this object.</param>
		/// <param name="crossTable">The crosstable where the indirect object would be cached.</param>
		/// <param name="bounds">Location of the annotation.</param>
		internal PdfDocumentLinkAnnotationWidget(PdfDictionary childDictionary, PdfCrossTable crossTable, RectangleF bounds) 
			: base(childDictionary, crossTable)
		{
			this.Dictionary = childDictionary;
			this.crossTable = crossTable;
		}
		#endregion
	}
}
