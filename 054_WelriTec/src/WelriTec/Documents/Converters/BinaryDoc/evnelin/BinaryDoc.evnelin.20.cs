/*
 * Stores an arc rule as an Escher record of type ArcRule that holds two 32-bit values, yrp and
 * then yrq.
 */
using System.IO;
using System.Runtime;
using System.Security.Cryptography;
using WelriTec.Collections;
using WelriTec.Utilities;
using WelriTec.Formatting;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Properties;
using WelriTec.CharacterChecker;
namespace WelriTec.Documents.Converters.BinaryDoc.evnelin
{
	internal partial class ArcRuleRecord
		: EscherRecordBase
	{
		internal ArcRuleRecord() : base(WelriTec.Documents.Converters.BinaryDoc.evnelin.EscherRecordType.ArcRule,0)
		{
		}
		protected override void __n5feceb66ffc86f38d952786c(System.IO.BinaryReader reader)
		{
			// The read order must stay the same as the write order below, or the two values swap
			// on a round trip.
			yrp = reader.ReadInt32();
			yrq = reader.ReadInt32();
		}
		protected override void __n5feceb66ffc86f38d952786c(System.IO.BinaryWriter writer)
		{
			writer.Write(yrp);
			writer.Write(yrq);
		}
	}
}
