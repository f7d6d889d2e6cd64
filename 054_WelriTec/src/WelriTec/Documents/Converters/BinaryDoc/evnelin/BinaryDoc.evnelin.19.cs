/*
 * Stores a connector rule as an Escher record of type ConnectorRule with six 32-bit fields. The
 * fields are read and written in the same order: yrj, yrk, yrl, yrm, yrn, yro. The parameterless
 * __n5feceb66ffc86f38d952786c repackages four of them as a SlotValue.
 */
using System.IO;
using WelriTec.Utilities;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Core.Escher;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Properties;
using WelriTec.CharacterChecker;
namespace WelriTec.Documents.Converters.BinaryDoc.evnelin
{
	internal partial class ConnectorRuleRecord
		: EscherRecordBase
	{
		internal ConnectorRuleRecord() : base(WelriTec.Documents.Converters.BinaryDoc.evnelin.EscherRecordType.ConnectorRule,1)
		{
		}
		internal ConnectorRuleRecord(int ruleId, int connectorId, SlotValue slot) : this()
		{
			yrj = ruleId;
			yrm = connectorId;
			// Without a slot, the four slot fields default to 0, 0, -1 and -1.
			if (slot != null)
			{
				yrk = slot.qie;
				yrl = slot.qif;
				yrn = slot.qig;
				yro = slot.qih;
				return;
			}
			yrk = 0;
			yrl = 0;
			yrn = -1;
			yro = -1;
		}
		protected override void __n5feceb66ffc86f38d952786c(System.IO.BinaryReader reader)
		{
			// This order must match the writer below, or the fields swap on reload.
			yrj = reader.ReadInt32();
			yrk = reader.ReadInt32();
			yrl = reader.ReadInt32();
			yrm = reader.ReadInt32();
			yrn = reader.ReadInt32();
			yro = reader.ReadInt32();
		}
		protected override void __n5feceb66ffc86f38d952786c(System.IO.BinaryWriter writer)
		{
			writer.Write(yrj);
			writer.Write(yrk);
			writer.Write(yrl);
			writer.Write(yrm);
			writer.Write(yrn);
			writer.Write(yro);
		}
		internal SlotValue __n5feceb66ffc86f38d952786c()
		{
			return new SlotValue(yrk, yrl, yrn, yro);
		}
	}
}
