// Written from its callers (MarkupLevelProvider.AcceptStart/AcceptEnd, the WordML writer's overrides) for WT149 (session 26):
// the visit hooks of the custom XML element the .doc import builds (MarkupLevelProvider), as VisitSpan/LeaveSpan are for BookmarkSource.
abstract partial class DocumentVisitor2
{
	/// <summary>
	/// Visit start of the custom XML element.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult VisitAttributedElement(MarkupLevelProvider element)
	{
		return VisitResult.Continue;
	}

	/// <summary>
	/// Visit end of the custom XML element.
	/// </summary>
	/// <returns>Next visit result.</returns>
	public virtual VisitResult LeaveAttributedElement(MarkupLevelProvider element)
	{
		return VisitResult.Continue;
	}
}
