/*
 * Holds a client-textbox Escher record whose only content is one integer, TextIndex, which is read
 * and written through BinaryIoHelper as a 32-bit value.
 */
using System.IO;
using WelriTec.Core.Escher;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Utilities;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using WelriTec.Fields;
namespace WelriTec.Documents.Converters.BinaryDoc.evnelin
{
	internal partial class TextboxData
		: EscherRecordBase2
	{
		[System.Runtime.CompilerServices.SpecialName]
		internal int TextIndex()
		{
			return ytg;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void TextIndex(int value)
		{
			ytg = value;
		}
		public TextboxData(WelriTec.Document document) : base(document)
		{
			// The header type is fixed here, so every new instance carries msofbtClientTextbox.
			GetHeader().Type = WelriTec.Core.Escher.MSOFBT.msofbtClientTextbox;
		}
		protected override void ReadContent(System.IO.Stream stream)
		{
			ytg = BinaryIoHelper.ReadInt32(stream);
		}
		protected override void WriteContent(System.IO.Stream stream)
		{
			BinaryIoHelper.WriteInt32(stream, ytg);
		}
		internal override EscherRecordBase2 CloneRecord()
		{
			// MemberwiseClone copies ytg, and the clone keeps the same owning document.
			TextboxData clone = (TextboxData)MemberwiseClone();
			clone.ownerDocument = ownerDocument;
			return clone;
		}
	}
}
