using System.Windows;

/// <summary>
/// Same two-ColorValue2 shape as RangePair, plus a private comment field.
/// </summary>
internal class SegmentPair
{
	internal ColorValue2 first;
	internal ColorValue2 second;

	#region CommentText-related definitions

	#pragma warning disable 0169

	private CommentText comment;

	#pragma warning restore 0169

	#endregion
}
