// Written from its callers: the punctuation marks compressed in a split text piece, which the renderers hand to the run drawing (TextFrameDrawingInfo.Items) to cut the text at them; as FieldWrapper keeps them.
using System.Collections.Generic;

internal partial class TextSegment
{
	private readonly List<MarkerState> punctuationMarks = new List<MarkerState>();

	internal List<MarkerState> GetPunctuationMarks()
	{
		return punctuationMarks;
	}
}
