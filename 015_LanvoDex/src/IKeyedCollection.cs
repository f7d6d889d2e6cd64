/// <summary>
/// Adds to IItemCollection a StyleSet lookup by MatchContext, with an inherited flag.
/// </summary>
internal interface IKeyedCollection : IItemCollection
{
	StyleSet this[MatchContext context, bool inherited]
	{
		get;
	}
}
