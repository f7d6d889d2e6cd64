using WelriTec.Documents;
using WelriTec.Fields.OMath;

namespace WelriTec.Documents.Converters.BinaryDoc.evnelin
{
	/// <summary>
	/// This class describes a shape container record. A shape in this context is simply an office drawing object.
	/// </summary>
	internal class ShapeContainerRecord : EscherRecord2
	{
		/// <summary>
		/// The record type is fixed to ShapeContainer at construction.
		/// </summary>
		internal ShapeContainerRecord() : base(EscherRecordType.ShapeContainer)
		{
		}

		internal EscherChildRecord ShapeRecord
		{
			get
			{
				// The cast assumes the base lookup returns an EscherChildRecord or null.
				return (EscherChildRecord)base.ᜀ(typeof(EscherChildRecord));
			}
		}
	}
}
