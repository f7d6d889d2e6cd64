// Written from its callers: the DrawingML text box writer DocxPackageWriter.WriteTextBoxDrawing (twin DocumentExporter.25) and the
// VML text box style writers DocxPackageWriter.WriteTextBoxStyle/.SaveFormat read the box's own drawing properties as ShapeBase keeps them
// (ShapePr by key: 4097 wrapping style, 4103 title, 1986/1987 relative position) and its alternative text.

namespace WelriTec.Fields
{
	public partial class TextBox
	{
		private ShapeAttributes m_shapePr;

		private string m_alternativeText = string.Empty;

		/// <summary>
		/// The text box's drawing properties by key, as a shape's (ShapeBase.ShapePr).
		/// </summary>
		internal ShapeAttributes ShapePr
		{
			get
			{
				if (m_shapePr == null)
				{
					m_shapePr = new ShapeAttributes();
				}
				return m_shapePr;
			}
		}

		/// <summary>
		/// The value of a drawing property: set on the text box, else the default of the key (ShapeBase.GetShapeAttr).
		/// </summary>
		internal object GetShapePropertyValue(int key)
		{
			return ShapePr.GetAttr(key);
		}

		public string AlternativeText
		{
			get { return m_alternativeText; }
			set { m_alternativeText = value ?? string.Empty; }
		}
	}
}
