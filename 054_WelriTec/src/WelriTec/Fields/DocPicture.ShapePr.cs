// Written from its callers: the drawing properties by key that the docx picture reader
// (DocxXmlReader.2: line width 459, line on 508, line colour 448) sets on a picture, kept as ShapeBase keeps a shape's.
namespace WelriTec.Fields
{
	public partial class DocPicture
	{
		private ShapeAttributes m_shapePr;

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

		internal void SetShapeAttr(int key, object value)
		{
			ShapePr.SetAttr(key, value);
		}
	}
}
