/*
 * Splits an integer opcode into a 9-bit operand value, a special flag, a 3-bit group and a 3-bit
 * operand type, and packs them back together. For opcodes 0 to 65535, EncodeOpcode rebuilds what
 * DecodeOpcode split. The static factories decode an enum value into a new Sprm2, clamp numeric
 * operands, and attach the operand bytes to a new Sprm.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class Sprm2 : RecordBase2
{
	short operandValue; //9 bits 0-8
	bool isSpecial; //1 bit 9
	SgcType group; //3 bits 10-12
	SpraType operandType; //3 bits 13-15
	public Sprm2(int Attr):this()
	{
		this.DecodeOpcode(Attr);
	}
	public Sprm2(){}
	internal bool IsSpecial
	{
		get
		{
			return this.isSpecial;
		}
		set
		{
			this.isSpecial = value;
		}
	}
	internal short OperandValue
	{
		get
		{
			return this.operandValue;
		}
		set
		{
			this.operandValue = value;
		}
	}
	internal SgcType Group
	{
		get
		{
			return this.group;
		}
		set
		{
			this.group = value;
		}
	}
	internal SpraType OperandType
	{
		get
		{
			return this.operandType;
		}
		set
		{
			this.operandType = value;
		}
	}
	public override string ToString()
    {
        return string.Format(LanvoDex.Actions.PdfNamedAction.b("\u0002\u0015\u0012\u0019\u0012\u0007\u001d$\u0018%\b\u0005\u0018e)\b(-\u0010", 15), (SprmEnum)this.EncodeOpcode());
    }
	protected override void ReadFrom(BinaryReader reader)
	{
		int attr;
		attr = BinaryHelper.ick(reader);
		this.DecodeOpcode(attr);
	}
	protected override void WriteTo(BinaryWriter writer)
	{
		writer.Write((int)this.EncodeOpcode());
	}
	void DecodeOpcode(int opcode)
	{			
		// Bits above 15 are dropped. For example, 27139 gives operand value 3, special true (bit 9
		// set), group 2 and operand type 3.
		this.OperandValue = (Int16)(opcode & 511);
		this.IsSpecial = (opcode&512)==512;
		this.Group = (SgcType)((opcode>>10)&7);
		this.OperandType = (SpraType)((opcode>>13)&7);
	}
	public int EncodeOpcode()
    {
        // Reverses DecodeOpcode: 3<<13 | 2<<10 | 512 | 3 gives 27139 again.
        return (((int)this.OperandType) << 13)
            | (((int)this.Group) << 10)
            | (this.IsSpecial ? 512 : 0)
            | this.OperandValue;
    }
	internal static Sprm CreateFromBytes(SprmEnum sprm, byte[] data)
	{
		Sprm spraMods;
		spraMods = new Sprm();
		spraMods.SetSprm(new Sprm2((int)sprm));
		spraMods.SetRawData(data);
		return spraMods;
	}
	/// <summary>
	/// Clamps the operands of a few sprms to fixed ranges and returns any other value unchanged.
	/// For sprmCHps, 1 becomes 2 and 5000 becomes 3276.
	/// </summary>
	static int ClampOperand(SprmEnum sprm, int value)
	{
		switch (sprm)
		{
			case SprmEnum.sprmCHps:
				if (value < 2)
					value = 2;
				else if (value > 3276)
					value = 3276;
				break;
			case SprmEnum.sprmPDxaAbs:
			case SprmEnum.sprmPDyaAbs:
				if (value < -31679)
					value = -31679;
				else if (value > 31681)
					value = 31681;
				break;
			case SprmEnum.sprmPDyaBefore:
			case SprmEnum.sprmPDyaAfter:
				if (value < 0)
					value = 0;
				else if (value > 31680)
					value = 31680;
				break;
		}
		return value;
	}
	internal static Sprm CreateFromShort(SprmEnum sprm, short value)
	{
		Sprm spraMods;
		// Every clamp bound fits in a short, so casting the clamped result back cannot wrap.
		value = (short)Sprm2.ClampOperand(sprm, value);
		spraMods = new Sprm();
		spraMods.SetSprm(new Sprm2((int)sprm));
		spraMods.SetRawData(BinaryHelper.ici(value));
		return spraMods;
	}
	internal static Sprm CreateFromInt(SprmEnum sprm, int value)
	{
		Sprm spraMods;
		value = Sprm2.ClampOperand(sprm, value);
		spraMods = new Sprm();
		spraMods.SetSprm(new Sprm2((int)sprm));
		// The clamped int is cast to Single, so the float overload of BinaryHelper.ici receives
		// it.
		spraMods.SetRawData(BinaryHelper.ici((Single)value));
		return spraMods;
	}
}
