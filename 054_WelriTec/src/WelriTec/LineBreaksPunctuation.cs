// Written from its callers: how a punctuation mark breaks a line, as PunctuationRules.GetLineBreakPunctuation
// classifies it (opening marks LineBreaksAfter, closing marks LineBreaksBefore, others None) and the line measurer
// (TextMeasurer.LayoutLine) and PunctuationRules.FindLineBreakIndex read it. No file stores it: fresh values.
namespace WelriTec
{
	internal enum LineBreaksPunctuation
	{
		None = 0,
		LineBreaksAfter = 1,
		LineBreaksBefore = 2
	}
}
