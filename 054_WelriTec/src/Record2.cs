internal abstract class Record2
{
	private readonly int code;

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract bool IsEnabled();

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract int Priority();

	internal Record2(int code)
	{
		this.code = code;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Code()
	{
		return this.code;
	}
}
