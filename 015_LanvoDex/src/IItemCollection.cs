/// <summary>
/// An enumerable Declaration collection with Add, positional indexing, and StyleSet lookup by
/// ActionFilterBase.
/// </summary>
internal interface IItemCollection : System.Collections.Generic.IEnumerable<Declaration>
{
	void Add(Declaration declaration);

	Declaration this[int index]
	{
		get;
	}

	StyleSet this[ActionFilterBase filter]
	{
		get;
	}
}
