internal abstract class SizedRecord : Record2
{
	private int size;

	internal abstract void Read(System.IO.BinaryReader reader);

	internal abstract void Write(System.IO.BinaryWriter writer);

	protected SizedRecord(int code, int size) : base(code)
	{
		this.size = size;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsEnabled()
	{
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override int Priority()
	{
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Size()
	{
		return this.size;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSize(int value)
	{
		this.size = value;
	}
}
