/// <summary>
/// Entry whose length is fixed at construction and never reported as variable.
/// </summary>
internal class FixedProperty : Entry
{
	internal FixedProperty(int cp, int flc) : base(cp)
	{
		this.fixedLength = flc;
	}

	internal override bool HasVariableLength()
	{
		return false;
	}

	internal override int GetLength()
	{
		return this.fixedLength;
	}

	private int fixedLength;
}
