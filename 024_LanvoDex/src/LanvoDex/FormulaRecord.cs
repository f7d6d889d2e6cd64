/*
 * Reads and writes a fixed eight-byte formula record: a 16-bit header that packs the formula kind
 * with three flags, followed by three 16-bit parameters, in the same order on both paths.
 */
using System.IO;

namespace LanvoDex
{


	internal class FormulaRecord : RecordBase
	{
		internal enum FormulaKind
		{
			Sum,
			Product,
			Mid,
			Absolute,
			Min,
			Max,
			If,
			Mod,
			ATan2,
			Sin,
			Cos,
			CosATan2,
			SinATan2,
			Sqrt,
			SumAngle,
			Ellipse,
			Tan
		}

		private FormulaKind kind;

		private ushort param1;

		private ushort param2;

		private ushort param3;

		private bool calculatedParam1;

		private bool calculatedParam2;

		private bool calculatedParam3;

		protected override void Read(BinaryReader reader)
		{
			ushort num = reader.ReadUInt16();
			// The low 13 bits hold the kind, and bits 13, 14 and 15 flag parameters 1 to 3 as
			// calculated. For example, header 0x600D gives kind 13 (Sqrt) with calculatedParam1
			// and calculatedParam2 set.
			kind = (FormulaKind)(num & 0x1FFF);
			calculatedParam1 = ((num >> 13) & 1) == 1;
			calculatedParam2 = ((num >> 14) & 1) == 1;
			calculatedParam3 = ((num >> 15) & 1) == 1;
			param1 = reader.ReadUInt16();
			param2 = reader.ReadUInt16();
			param3 = reader.ReadUInt16();
		}

		protected override void Write(BinaryWriter writer)
		{
			// Reverses Read's unpacking. The kind is masked to 13 bits so it cannot spill into the
			// flag bits.
			ushort value = (ushort)(((int)kind & 0x1FFF) | (calculatedParam1 ? 0x2000 : 0) | (calculatedParam2 ? 0x4000 : 0) | (calculatedParam3 ? 0x8000 : 0));
			writer.Write(value);
			writer.Write(param1);
			writer.Write(param2);
			writer.Write(param3);
		}
	}
}
