using System.Collections;

/// <summary>
/// Exposes the items and spans of a container as property-style accessors.
/// </summary>
internal interface ISpanContainer
{
	[System.Runtime.CompilerServices.SpecialName]
	ArrayList Items();

	[System.Runtime.CompilerServices.SpecialName]
	SpanSet Spans();
}
