using WelriTec.Documents;
using WelriTec.Documents.XML;

namespace WelriTec
{
	/// <summary>
	/// Base of the watermarks of a document (text or picture); a plain one is the document's "no watermark" (NoWatermark).
	/// </summary>
	public class WatermarkBase : DocumentSerializable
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
	}
}
