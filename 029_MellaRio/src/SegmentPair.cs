using System.Windows;

/// <summary>
/// Same two-ColorSpec shape as RangePair, plus a private comment field.
/// </summary>
internal class SegmentPair
{
	internal ColorSpec first;
	internal ColorSpec second;

	#region CommentText-related definitions

	#pragma warning disable 0169

	private CommentText comment;

	#pragma warning restore 0169

	#endregion
}
