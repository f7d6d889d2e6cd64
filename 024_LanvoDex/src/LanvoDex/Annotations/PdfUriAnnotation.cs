using System;
using System.Drawing;

using LanvoDex.General;
using LanvoDex.Actions;
namespace LanvoDex.Annotations
{
	/// <summary>
	/// Represents annotaion linking to the uniform resource identifier.
	/// </summary>
	public class PdfUriAnnotation : PdfActionLinkAnnotation
	{
		#region Fields

		private PdfUriAction uriAction = new PdfUriAction();

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the uniform resource identifier of the annotation.
		/// </summary>
		/// <value>Uri of the action.</value>
		public string Uri
		{
			get { return this.uriAction.Uri; }
			set { if (value == null) { throw new ArgumentNullException("Uri"); } else if (value.Length == 0) { throw new ArgumentException("Uri"); } else if(this.uriAction.Uri != value) { this.uriAction.Uri = value; } }
		}
		/// <summary>
		/// Gets or sets action associated with the annotation.
		/// </summary>
		/// <value>Action associated with the annotation.</value>
		public override PdfAction Action
		{
			get
			{
				return base.Action;
			}
			set
			{
				base.Action = value;
				this.uriAction.NextAction = value;
			}
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <b>PdfUriAnnotation</b> class with specified location.
		/// </summary>
		/// <param name="rectangle">Location of the annotation.</param>
		public PdfUriAnnotation(RectangleF rectangle)
			: base(rectangle)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <b>PdfUriAnnotation</b> class with location of the annotation and uri.
		/// </summary>
		/// <param name="rectangle">Location of the annotation.</param>
		/// <param name="uri">Uri of the action.</param>
		public PdfUriAnnotation(RectangleF rectangle, string uri)
			: base(rectangle)
		{
			if (uri == null) { throw new ArgumentNullException("uri"); }
			if (uri.Length == 0) { throw new ArgumentException("uri"); }
			this.Uri = uri;
		}
		#endregion

		#region Methods

		protected override void Initialize()
		{
			base.Initialize();
			this.Dictionary.SetOrRemove("S", new PdfName("URI"));
			this.Dictionary.SetProperty("A", this.uriAction);
		}
		#endregion
	}
}
