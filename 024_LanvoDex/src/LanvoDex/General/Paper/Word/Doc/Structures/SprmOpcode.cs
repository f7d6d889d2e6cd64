/*
 * Splits a 16-bit sprm opcode into value, flag, category and operand-size fields, and builds
 * SprmInstruction objects from an opcode plus payload. Decode runs on construction from an int and
 * on Read, and Encode reassembles the word for Write and ToString. The Create overloads that take
 * numbers clamp them first.
 */
using System.IO;
namespace LanvoDex.General.Paper.Word.Doc.Structures
{
	internal partial class SprmOpcode : RecordBase
	{
		internal bool GetFlagged()
		{
			return this.isSpecial;
		}
		internal void SetFlagged(bool value)
		{
			this.isSpecial = value;
		}
		internal short GetValue()
		{
			return this.operand;
		}
		internal void SetValue(short value)
		{
			this.operand = value;
		}
		internal SprmOpcode.SgcType GetCategory()
		{
			return this.group;
		}
		internal void SetCategory(SprmOpcode.SgcType value)
		{
			this.group = value;
		}
		internal SprmOpcode.SpraType GetOperandSize()
		{
			return this.argumentSize;
		}
		internal void SetOperandSize(SprmOpcode.SpraType value)
		{
			this.argumentSize = value;
		}
		public SprmOpcode(int code)
		{
			this.Decode(code);
		}
		public SprmOpcode()
		{
		}
		public override string ToString()
		{
			return string.Format("0x{0:X}", (SprmEnum)this.Encode());
		}
		protected override void Read(BinaryReader reader)
		{
			int code = BinaryHelper.pvh(reader);
			this.Decode(code);
		}
		protected override void Write(BinaryWriter writer)
		{
			writer.Write(this.Encode());
		}
		/// <summary>
		/// Bits 0-8 are the value, bit 9 is the flag, bits 10-12 are the category and bits 13-15
		/// are the operand size. Higher bits are dropped. For example, 0x4A43 gives value 67, flag
		/// set, category 2 and size 2.
		/// </summary>
		private void Decode(int code)
		{
			this.SetValue((short)(code & 511));
			this.SetFlagged((code & 512) == 512);
			this.SetCategory((SprmOpcode.SgcType)(code >> 10 & 7));
			this.SetOperandSize((SprmOpcode.SpraType)(code >> 13 & 7));
		}
		/// <summary>
		/// Fields are not masked, so this round-trips only while the value stays within 0-511 and
		/// both enums stay within 0-7.
		/// </summary>
		public int Encode()
		{
			return (int)this.GetOperandSize() << 13 | (int)this.GetCategory() << 10 | ((this.GetFlagged() ? 512 : 0) | (int)this.GetValue());
		}
		internal static SprmInstruction Create(SprmEnum sprm, byte[] payload)
		{
			SprmInstruction instruction = new SprmInstruction();
			instruction.Sprm = new SprmOpcode((int)sprm);
			instruction.SetPayload(payload);
			return instruction;
		}
		/// <summary>
		/// For example, sprmCHps with 1 becomes 2 and with 5000 becomes 3276. Any sprm not listed
		/// passes through unchanged.
		/// </summary>
		private static int ClampOperand(SprmEnum sprm, int value)
		{
			switch (sprm)
			{
			case SprmEnum.sprmCHps:
				if (value < 2)
				{
					return 2;
				}
				if (value > 3276)
				{
					return 3276;
				}
				return value;
			case SprmEnum.sprmPDxaAbs:
			case SprmEnum.sprmPDyaAbs:
				if (value < -31679)
				{
					return -31679;
				}
				if (value > 31681)
				{
					return 31681;
				}
				return value;
			case SprmEnum.sprmPDyaBefore:
			case SprmEnum.sprmPDyaAfter:
				if (value < 0)
				{
					return 0;
				}
				if (value > 31680)
				{
					return 31680;
				}
				return value;
			}
			return value;
		}
		internal static SprmInstruction Create(SprmEnum sprm, short value)
		{
			// Every clamp range fits in a short, so the cast back cannot overflow.
			value = (short)SprmOpcode.ClampOperand(sprm, (int)value);
			SprmInstruction instruction = new SprmInstruction();
			instruction.Sprm = new SprmOpcode((int)sprm);
			instruction.SetPayload(BinaryHelper.pvf(value));
			return instruction;
		}
		internal static SprmInstruction Create(SprmEnum sprm, int value)
		{
			value = SprmOpcode.ClampOperand(sprm, value);
			SprmInstruction instruction = new SprmInstruction();
			instruction.Sprm = new SprmOpcode((int)sprm);
			// The clamped int is converted to float before pvf, unlike in the short overload.
			instruction.SetPayload(BinaryHelper.pvf((float)value));
			return instruction;
		}
	}
}
