using System.Collections.Generic;

// CharsetResolver.Analyze/Detect(CodePageLookup, bool): the detection order for a given charset. No copy shows the body;
// written in the shape CharsetTable2.BuildCodePages gives a culture's own code page: the charset's code page first when
// the detector knows it, then the default order without it (an unknown or undetectable charset leaves the order as is).
internal static partial class EncodingRegistry
{
	internal static int[] FilterCodePages(CodePageLookup lookup, int[] codePages)
	{
		int own = lookup.CodePage;
		if (!EncodingDetector.IsCandidate(own, false) || (codePages.Length != 0 && codePages[0] == own))
		{
			return codePages;
		}
		List<int> ordered = new List<int>(codePages.Length + 1);
		ordered.Add(own);
		foreach (int codePage in codePages)
		{
			if (codePage != own)
			{
				ordered.Add(codePage);
			}
		}
		return ordered.ToArray();
	}
}
