/// <summary>
/// Packs operand kinds into two-bit fields of one int, with Value as 0, Reference as 1 and Array as
/// 2. The return kind sits at bit 0, and slot i (0 to 6) keeps its argument kind at bit 4i + 2 and
/// its detail kind at bit 4i + 4. The accessors clamp indexes above 6 to slot 6, so the last slot
/// stands for every later position.
/// </summary>
internal abstract class PackedBitVector : BitSource
{
	public const int MaxSlots = 7;

	private readonly int bits;

	public abstract int Width();

	public abstract int Height();

	public abstract bool IsScaled();

	public PackedBitVector(OperandKind kind)
	{
		int num = 0;
		// Fills all fifteen fields, shifts 28 down to 0, with the same kind.
		for (int num2 = 28; num2 > -1; num2 -= 2)
		{
			num = Encode(kind, num2, num);
		}
		bits = num;
	}

	public PackedBitVector(OperandKind returnKind, OperandKind argumentKind, OperandKind detailKind)
	{
		int num = Encode(returnKind, 0, 0);
		for (int i = 28; i > 1; i -= 4)
		{
			num = Encode(detailKind, i, num);
			num = Encode(argumentKind, i - 2, num);
		}
		bits = num;
	}

	public PackedBitVector(OperandKind returnKind, OperandKind[] argumentKinds, OperandKind[] detailKinds)
	{
		int num = Encode(returnKind, 0, 0);
		int num2 = 2;
		OperandKind packetName = OperandKind.Value;
		OperandKind packetName2 = OperandKind.Value;
		// A slot past the end of either array repeats the last kind given, or Value when that
		// array is empty.
		for (int i = 0; i < 7; i++)
		{
			if (i < argumentKinds.Length)
			{
				packetName = argumentKinds[i];
			}
			num = Encode(packetName, num2, num);
			num2 += 2;
			if (i < detailKinds.Length)
			{
				packetName2 = detailKinds[i];
			}
			num = Encode(packetName2, num2, num);
			num2 += 2;
		}
		bits = num;
	}

	public OperandKind ReturnKind()
	{
		return Decode(0);
	}

	public OperandKind ArgumentKindAt(int index)
	{
		int num;
		if (index < 7)
		{
			num = index;
		}
		else
		{
			num = 6;
		}
		int a_ = num;
		return Decode(a_ * 4 + 2);
	}

	public OperandKind DetailAt(int index)
	{
		int a_;
		if (index < 7)
		{
			a_ = index;
		}
		else
		{
			a_ = 6;
		}
		return Decode(a_ * 4 + 4);
	}

	private static int Encode(OperandKind kind, int shift, int value)
	{
		switch (kind)
		{
		// Any other kind sets no bits and so decodes as Value.
		case OperandKind.Reference:
			value |= 1 << shift;
			break;
		case OperandKind.Array:
			value |= 2 << shift;
			break;
		}
		return value;
	}

	private OperandKind Decode(int shift)
	{
		switch ((bits & (3 << shift)) >> shift)
		{
		case 0:
			return OperandKind.Value;
		case 2:
			return OperandKind.Array;
		// The bit pattern 3 is never encoded but decodes as Reference.
		default:
			return OperandKind.Reference;
		}
	}
}
