using System.Runtime.CompilerServices;

internal abstract class ByteSource
{
	[SpecialName]
	public abstract byte ByteAt(int index);

	[SpecialName]
	public abstract int Count();
}
