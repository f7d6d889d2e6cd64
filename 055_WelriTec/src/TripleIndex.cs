/// <summary>
/// Plain mutable holder for three integer indices, with no behavior.
/// </summary>
internal class TripleIndex
	{
		internal int FirstIndex;

		internal int SecondIndex;

		internal int ThirdIndex;
	}
