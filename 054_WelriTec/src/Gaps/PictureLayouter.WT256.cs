// Written from its callers for WT256 (session 29): the pattern PictureLayouter.7 (CanFitTextRange) tests trimmed text
// against before taking the paragraph's right padding off its width. The out constructor piece PictureLayouter.cs makes it
// (splitPattern; twin DocumentLayoutHelper udd); the built constructor (Gaps/X.WT85.cs) does not, so it is made here.
using System.Text.RegularExpressions;
using Spire.CompoundFile.Doc;

internal partial class PictureLayouter
{
	private readonly Regex MarkerPattern = new Regex(ClipboardData.b("", 15));
}
