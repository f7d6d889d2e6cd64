using WelriTec.Documents;
using WelriTec.Documents.XML;

namespace WelriTec
{
	/// <summary>
	/// Base of the watermarks of a document (text or picture).
	/// </summary>
	public abstract class WatermarkBase : DocumentSerializable
	{
		private readonly WatermarkType m_type;

		protected WatermarkBase(Document doc, WatermarkType type)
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
