using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields.Shape;

namespace WelriTec.Fields
{
	/// <summary>
	/// A drawing shape (preset geometry, text box shape, OLE frame) with its outline and fill.
	/// </summary>
	public class ShapeObject : ShapeBase
	{
		private Color m_fillColor = Color.White;

		private Color m_strokeColor = Color.Black;

		private double m_strokeWeight = 0.75;

		private bool m_isFilled = true;

		private bool m_isStroked = true;

		public ShapeObject(Document doc)
			: base(doc)
		{
		}

		public ShapeObject(Document doc, ShapeType shapeType)
			: base(doc, shapeType)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.Shape; }
		}

		public Color FillColor
		{
			get { return m_fillColor; }
			set { m_fillColor = value; }
		}

		public Color StrokeColor
		{
			get { return m_strokeColor; }
			set { m_strokeColor = value; }
		}

		/// <summary>
		/// Width of the outline in points.
		/// </summary>
		public double StrokeWeight
		{
			get { return m_strokeWeight; }
			set { m_strokeWeight = value; }
		}

		public bool IsFilled
		{
			get { return m_isFilled; }
			set { m_isFilled = value; }
		}

		public bool IsStroked
		{
			get { return m_isStroked; }
			set { m_isStroked = value; }
		}
	}
}
