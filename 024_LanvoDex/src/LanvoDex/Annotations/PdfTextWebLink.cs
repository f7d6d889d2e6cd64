namespace LanvoDex.Annotations
{
	using System;
	using System.Drawing;
	using LanvoDex.Graphics;

	/// <summary>
	/// Represents the text as a web link.
	/// </summary>
	public class PdfTextWebLink : PdfTextWidget
	{
		#region Fields
		
		private string m_url;
		private PdfUriAnnotation m_pluginAnnotation;
		#endregion
		#region Properties
		/// <summary>
		/// Gets or sets the absolute Url.
		/// </summary> 
		public string Url
		{
			get
			{ 
				return m_url; 
			} 
			set	
			{
				if (value == null)
					throw new ArgumentNullException("Url");
				if (value.Length == 0)
					throw new ArgumentException("Url");
				m_url = value;
			}
		}
		#endregion

		#region Constructor
		public PdfTextWebLink()
		{
		}
		#endregion

		/// <summary>
		/// Draws a TextWebLink on the page using it's assigned method, font and string format/>.
		/// </summary>
		/// <param name="page">A PDF page.</param>
		/// <param name="location">The location of the TextWebLink.</param>
		public PdfLayoutResult DrawTextWebLink(PdfNewPage page,PointF location)
		{
			SizeF size = Font.MeasureString(Value);
			RectangleF rectangle = new RectangleF(location, size);
			m_pluginAnnotation = new PdfUriAnnotation(rectangle, Url);
			m_pluginAnnotation.Border = new PdfAnnotationBorder(0,0,0);
            m_pluginAnnotation.Text = Text; 
			page.Annotations.Add(m_pluginAnnotation);
			return Draw((PdfPageBase)page,location);
		}
		
		/// <summary>
		/// Draws a TextWebLink on the Graphics page using it's assigned method, font and string format/>.
		/// </summary>
		/// <param name="graphics">A Graphics page.</param>
		/// <param name="location">The location of the TextWebLink.</param>
		public void DrawTextWebLink(PdfCanvas graphics, PointF location)
		{
			if (graphics.Page is PdfPageWidget)
			{
				SizeF size = Font.MeasureString(Value);
				RectangleF rectangle = new RectangleF(new PointF(location.X - graphics.Page.Document.PageSettings.Margins.Left, location.Y - graphics.Page.Document.PageSettings.Margins.Top), size);
				m_pluginAnnotation = new PdfUriAnnotation(rectangle, Url);
				m_pluginAnnotation.Border = new PdfAnnotationBorder(0, 0, 0);
                m_pluginAnnotation.Text = Text; 
				graphics.Page.AnnotationsWidget.Add(m_pluginAnnotation);
				Draw(graphics, location); 
				return;
			}
			else
			{
				PdfNewPage page = new PdfNewPage();
				page.crossTableRef = graphics.Page.crossTableRef;
				SizeF size = Font.MeasureString(Value);
				RectangleF rectangle = new RectangleF(location, size);
				m_pluginAnnotation = new PdfUriAnnotation(rectangle, Url);
				m_pluginAnnotation.Border = new PdfAnnotationBorder(0, 0, 0);
                m_pluginAnnotation.Text = Text;
				
				page = graphics.Page as PdfNewPage;
				page.Annotations.Add(m_pluginAnnotation);
				Draw(graphics, location);
			}
		}
	}
}
