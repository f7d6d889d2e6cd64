internal partial class HeaderRecord2 : RecordBase
{
	[System.Runtime.CompilerServices.SpecialName]
	internal int Flags()
	{
#line hidden
		return flags;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFlags(int A_0)
	{
#line hidden
		flags = A_0;
	}

	/// <summary>
	/// Reads five ints with BinaryHelper.icz. Only the second is free and goes into flags; the
	/// others must be 0, 64, 0 and 10 in that order, or the same exception is thrown.
	/// </summary>
	protected override void ReadFields(System.IO.BinaryReader A_0)
	{
		int num = BinaryHelper.icz(A_0);
		if (num != 0)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 19));
		}
		// flags is set before the last three checks, so a failed read can still leave it changed.
		flags = BinaryHelper.icz(A_0);
		int num2 = BinaryHelper.icz(A_0);
		if (num2 != 64)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 19));
		}
		int num3 = BinaryHelper.icz(A_0);
		if (num3 != 0)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 19));
		}
		int num4 = BinaryHelper.icz(A_0);
		if (num4 != 10)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 19));
		}
	}

	/// <summary>
	/// Writes the same five values in the same order that ReadFields checks.
	/// </summary>
	protected override void WriteFields(System.IO.BinaryWriter A_0)
	{
#line hidden
		BinaryHelper.icx(A_0, 0);
		BinaryHelper.icx(A_0, flags);
		BinaryHelper.icx(A_0, 64);
		BinaryHelper.icx(A_0, 0);
		BinaryHelper.icx(A_0, 10);
	}
}
