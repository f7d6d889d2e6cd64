/// <summary>
/// Signature for progress reports: a short stage plus current and total long counts.
/// </summary>
internal delegate void ProgressCallback(short stage, long current, long total);
