// Written from its callers: the split piece's Split (ISplittable, as DocumentLayoutHelper.11 and FloatingLayoutChecker.10 call it) is TextSegment.2's Wrap.
using System.Drawing;

internal partial class TextSegment
{
	public ISplittable[] Split(FontResolver context, SizeF size, float offset, float height)
	{
		return Wrap(context, size, offset, height);
	}
}
