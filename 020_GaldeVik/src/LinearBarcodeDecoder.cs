/*
 * Finds candidate regions in an image, samples each one's edges, extracts bar patterns and decodes
 * them into text. Only candidates that produce non-empty text become Linear-kind results.
 */
using System.Drawing;

internal class LinearBarcodeDecoder
{
	public ScanResultList Decode(ScanImage image)
	{
		ScanResultList results = new ScanResultList();
		CandidateList candidates = new CandidateFinder().Find(image);
		foreach (Candidate candidate in candidates)
		{
			SampleLine line = new EdgeSampler(candidate).Sample(image);
			// A candidate drops out when sampling yields no line, yields no patterns, or decodes
			// to null or empty text.
			if (line == null)
			{
				continue;
			}
			int moduleWidth = line.GetModuleWidth();
			// The number of Missing modules in the candidate goes to PatternDecoder together with
			// the sampled module width.
			int missingCount = 0;
			ModuleState[] modules = candidate.Modules;
			for (int i = 0; i < modules.Length; i++)
			{
				if (modules[i] == ModuleState.Missing)
				{
					missingCount++;
				}
			}
			PatternList patterns = PatternExtractor.Extract(line, candidate);
			if (patterns == null || patterns.Count == 0)
			{
				continue;
			}
			string text = new PatternDecoder(missingCount, moduleWidth, patterns).Decode();
			if (text == null || text == "")
			{
				continue;
			}
			DecodedBarcode barcode = new DecodedBarcode(text.ToCharArray(), SymbologyKind.Linear);
			// Corner points are copied only when the candidate region is not empty.
			if (!candidate.Region.IsEmpty())
			{
				Point[] corners = candidate.Region.GetCorners();
				foreach (Point corner in corners)
				{
					barcode.GetPoints().Add(corner);
				}
			}
			results.Add(barcode);
		}
		return results;
	}
}
