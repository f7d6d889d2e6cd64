using WelriTec.Documents;
using WelriTec.Documents.XML;

namespace WelriTec
{
	/// <summary>
	/// Base of the watermarks of a document (text or picture); a plain one is the document's "no watermark" (NoWatermark).
	/// </summary>
	public class WatermarkBase : WelriTec.Fields.ParagraphBase
	{
		private readonly WatermarkType m_type;

		protected internal WatermarkBase(Document doc, WatermarkType type)
			: base(doc)
		{
			m_type = type;
		}

		public WatermarkType Type
		{
			get { return m_type; }
		}

		/// <summary>
		/// A watermark is none of the paragraph item kinds: the writers put it at the head of a header paragraph only
		/// while they write that header and take it out after.
		/// </summary>
		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.Undefined; }
		}
	}
}
