// Written from its callers: the laid-out lines of a measured text, as TextMeasurer.cs builds them (LayoutLines,
// LayoutLine, AppendLine, CompleteLayout, AddFragment) and TextSegment.2.SplitToWidth reads them. The code names it
// LineLayout, a name the built 055 LineLayout.cs (the polygon edge scanner) holds at the top level, so it stands in
// TextMeasurer, where the measurer's own references find it first.
using System.Drawing;
using WelriTec;

internal partial class TextMeasurer
{
	internal class LineLayout
	{
		/// <summary>
		/// The laid-out line pieces (text, width, line kind) in order.
		/// </summary>
		internal TextFragment[] Fragments;

		/// <summary>
		/// The size the laid-out lines take (the widest piece, the summed line heights).
		/// </summary>
		internal SizeF Size;

		/// <summary>
		/// Height of one line in the measured font.
		/// </summary>
		internal float LineHeight;

		/// <summary>
		/// The text that did not fit into the layout area; null when all of it fit.
		/// </summary>
		internal string RemainingText;

		/// <summary>
		/// True when no piece was laid out.
		/// </summary>
		internal bool IsEmpty()
		{
			return Fragments == null || Fragments.Length == 0;
		}
	}
}
