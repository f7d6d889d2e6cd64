// Fields of ReaderBuilder (ReaderBuilder.cs) that its members read and set and no copy declares; each type is the one of
// the property or With* setter that stores it (DetectEncoding, IgnoreErrors, ChangeHandler, Path, Mode, Key,
// DefaultEncoding, FallbackEncoding, Validate, WithInput, WithBufferSize, WithReadAhead, WithCapacity, WithBaseStream,
// SkipHeader, AutoFlush); yga is "write in the input encoding" (on until a fallback encoding is set).
internal partial class ReaderBuilder
{
	private bool yfs;
	private bool yft;
	private ValueChangedHandler yfu;
	private string yfv;
	private ToggleMode yfw;
	private string yfx;
	private System.Text.Encoding yfy;
	private System.Text.Encoding yfz;
	private bool yga;
	private bool ygb;
	private System.IO.Stream ygc;
	private int ygd;
	private bool yge;
	private int ygf;
	private System.IO.Stream ygg;
	private bool ygh;
	private bool ygi;
}
