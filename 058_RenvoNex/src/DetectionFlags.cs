// Written from its callers (CharsetResolver.AnalyzeBytes / DetectBytes), declared in no copy: how far code page detection may fall back.
// The values follow the calls: flags > 0 turns on allowCommonFallbacks, flags > 1 also allowAnyFallbacks (EncodingDetector.DetectCodePage).
internal enum DetectionFlags
{
	None = 0,
	CommonFallbacks = 1,
	AnyFallbacks = 2
}
