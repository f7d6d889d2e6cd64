/// <summary>
/// Packs an operand-kind pattern into one int, two bits per kind: the period minus two in bits 0–1,
/// a lead kind in bits 2–3, then six slot pairs with first kinds at bit 4+4i and second kinds at
/// 6+4i. The constructor fills slots past each array's end by cycling through its last period
/// entries. GetKindBy4 and DetailAt continue that cycle for indices beyond six.
/// </summary>
internal class PackedCode : BitSource
{
	private readonly int packed;

	private readonly byte height;

	private readonly byte width;

	private const int SlotCount = 6;

	public PackedCode(OperandKind lead, OperandKind[] firstKinds, OperandKind[] secondKinds, byte height, byte width, int period)
	{
		// Only periods 2 through 5 fit the two low bits that GetKindBy4 and DetailAt read back.
		int num = period - 2;
		num = PackedCode.Store(lead, 2, num);
		int num2 = 4;
		OperandKind kind = OperandKind.Reference;
		for (int i = 0; i < 6; i++)
		{
			if (i < firstKinds.Length)
			{
				kind = firstKinds[i];
			}
			else
			{
				// With two entries and period 2, slots 2, 3, 4 and 5 take entries 0, 1, 0 and 1.
				kind = firstKinds[firstKinds.Length - (period - (i - firstKinds.Length) % period)];
			}
			num = PackedCode.Store(kind, num2, num);
			num2 += 2;
			if (i < secondKinds.Length)
			{
				kind = secondKinds[i];
			}
			else
			{
				kind = secondKinds[secondKinds.Length - (period - (i - secondKinds.Length) % period)];
			}
			num = PackedCode.Store(kind, num2, num);
			num2 += 2;
		}
		packed = num;
		this.height = height;
		this.width = width;
	}

	private OperandKind Read(int shift)
	{
		switch ((packed & (3 << shift)) >> shift)
		{
		case 0:
			return OperandKind.Reference;
		case 1:
			return OperandKind.Value;
		case 2:
			return OperandKind.Array;
		default:
			return OperandKind.Value;
		}
	}

	private static int Store(OperandKind kind, int shift, int bits)
	{
		switch (kind)
		{
		case OperandKind.Value:
			bits |= 1 << shift;
			break;
		case OperandKind.Array:
			bits |= 2 << shift;
			break;
		}
		return bits;
	}

	public OperandKind GetKindBy4(int index)
	{
		if (index >= 6)
		{
			int num = (packed & 3) + 2;
			// With period 2, indices 6, 7 and 8 map to slots 4, 5 and 4.
			index = 6 - (num - (index - 6) % num);
		}
		return Read(index * 4 + 4);
	}

	public OperandKind DetailAt(int index)
	{
		if (index >= 6)
		{
			int num = (packed & 3) + 2;
			index = 6 - (num - (index - 6) % num);
		}
		return Read(index * 4 + 6);
	}

	public OperandKind LeadKind()
	{
		return Read(2);
	}

	public int Height()
	{
		return height & 0xFF;
	}

	public int Width()
	{
		return width & 0xFF;
	}

	public bool IsScaled()
	{
		return false;
	}
}
