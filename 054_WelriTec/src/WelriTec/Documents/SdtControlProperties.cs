using WelriTec.Documents.XML;

namespace WelriTec.Documents
{
	/// <summary>
	/// Base of the settings of a content control of one kind (text, picture, drop-down list, date, ...).
	/// </summary>
	public class SdtControlProperties : DocumentSerializable
	{
		protected SdtControlProperties()
		{
		}

		protected SdtControlProperties(Document doc)
			: base(doc)
		{
		}

		protected SdtControlProperties(Document doc, OwnerHolder owner)
			: base(doc, owner)
		{
		}

		/// <summary>
		/// The kind of content control these settings are for.
		/// </summary>
		internal virtual SdtType GetSdtType()
		{
			return SdtType.None;
		}
	}
}
