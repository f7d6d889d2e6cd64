/// <summary>
/// Packs an operator's return kind and up to seven pairs of argument kinds into one int, at two
/// bits per ValueKind2. The return kind sits at bit 0, argument i at bit 4i+2 and its neighbor at
/// 4i+4, so indexes 0 to 6 fill bits 0 through 29.
/// </summary>
internal abstract class OperatorBase : ArgumentList
{
	public const int MaxCells = 7;

	private readonly int kinds;

	[System.Runtime.CompilerServices.SpecialName]
	public abstract int Arity();

	[System.Runtime.CompilerServices.SpecialName]
	public abstract int Evaluate();

	[System.Runtime.CompilerServices.SpecialName]
	public abstract bool IsVariadic();

	public OperatorBase(ValueKind2 kind)
	{
		// Shifts run from 28 down to 0, filling all fifteen fields, so the return kind and every
		// argument share one kind.
		int packed = 0;
		int shift = 28;
		while (true)
		{
			if (shift <= -1)
			{
				break;
			}
			packed = Encode(kind, shift, packed);
			shift -= 2;
		}
		kinds = packed;
	}

	public OperatorBase(ValueKind2 returnKind, ValueKind2 firstKind, ValueKind2 secondKind)
	{
		int packed = Encode(returnKind, 0, 0);
		int shift = 28;
		while (true)
		{
			if (shift <= 1)
			{
				break;
			}
			// Shifts of 28, then 24 and down to 4, put second at 4i+4 and first two bits below it,
			// matching the positions Decode reads.
			packed = Encode(secondKind, shift, packed);
			packed = Encode(firstKind, shift - 2, packed);
			shift -= 4;
		}
		kinds = packed;
	}

	public OperatorBase(ValueKind2 returnKind, ValueKind2[] firstKinds, ValueKind2[] secondKinds)
	{
		int packed = Encode(returnKind, 0, 0);
		int shift = 2;
		ValueKind2 first = ValueKind2.Value;
		ValueKind2 second = ValueKind2.Value;
		int i = 0;
		while (i < 7)
		{
			// A shorter array repeats its last kind for the remaining slots, and an empty one
			// leaves Value.
			if (i < firstKinds.Length)
			{
				first = firstKinds[i];
			}
			if (i < secondKinds.Length)
			{
				second = secondKinds[i];
			}
			packed = Encode(first, shift, packed);
			shift += 2;
			packed = Encode(second, shift, packed);
			shift += 2;
			i++;
		}
		kinds = packed;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ValueKind2 ReturnKind()
	{
		return Decode(0);
	}

	public ValueKind2 ArgumentKind(int index)
	{
		// Indexes of 7 or more are clamped to 6. For example, index 9 reads shift 6*4+2 = 26.
		return Decode(((index >= 7) ? 6 : index) * 4 + 2);
	}

	public ValueKind2 Neighbor(int index)
	{
		return Decode(((index >= 7) ? 6 : index) * 4 + 4);
	}

	private static int Encode(ValueKind2 kind, int shift, int packed)
	{
		switch (kind)
		{
		case ValueKind2.Reference:
			packed |= 1 << shift;
			break;
		case ValueKind2.Value:
			break;
		case ValueKind2.Array:
			packed |= 2 << shift;
			break;
		}
		return packed;
	}

	private ValueKind2 Decode(int shift)
	{
		switch ((kinds & (3 << shift)) >> shift)
		{
		case 0:
			return ValueKind2.Value;
		case 1:
			return ValueKind2.Reference;
		case 2:
			return ValueKind2.Array;
		// Encode only writes 0, 1 or 2, so a field holding 3 lands here and reads as Reference.
		default:
			return ValueKind2.Reference;
		}
	}
}
