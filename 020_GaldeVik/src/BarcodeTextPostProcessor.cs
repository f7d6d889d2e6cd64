/*
 * For image sources only, locates barcodes, runs each result's text through the shared
 * TextConverter, and, unless the mode is Raw, sets the result's data to the first segment a
 * segmented parser reads, or empty.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.IO;
using GaldeVik.WebUI;

internal class BarcodeTextPostProcessor
{
	internal static int Process(ScanSource source)
	{
		if (!(source is ImageScanSource))
		{
			// Any source that is not an ImageScanSource returns 0 without locating.
			return 0;
		}
		ScanResultList results = BarcodeLocator.Locate(source, TextConverter.GetInstance());
		foreach (ScanResult result in results)
		{
			try
			{
				result.SetText(TextConverter.GetInstance().Convert(result.GetText()));
			}
			catch
			{
				// A result whose conversion throws is skipped and never added, yet still counts
				// toward the returned total.
				continue;
			}
			if ((source as ScanSourceBase).Settings.GetMode() != ScanMode.Raw)
			{
				string text = result.GetText().Replace(BarCodeHtmlHelper.DecryptString("", 19), "");
				string data = "";
				SegmentParser parser = new SegmentParserFactory().Create(SymbologyKind.Segmented, text);
				if (parser != null)
				{
					string segment = parser.ReadNext();
					if (segment != null)
					{
						data = segment;
					}
				}
				result.SetData(data);
			}
			source.AddResult(result);
		}
		// This counts every located result, including the skipped ones.
		return results.Count;
	}
}
