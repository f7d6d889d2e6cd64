// Fields of TextReaderBuilder (TextReaderBuilder.cs) that its members read and set and no copy declares; each type is the one
// of the setter or getter that stores it (WithErrorHandler, Encoding/ApplySetting, With*Size, DetectEncoding, LeaveOpen,
// UserName, Password, Culture, ...).
internal partial class TextReaderBuilder
{
	private ValidateHandler nal;
	private System.Text.Encoding nap;
	private System.IO.Stream naq;
	private int nar;
	private int nas;
	private int nat;
	private int nau;
	private int nav;
	private bool naw;
	private int nax;
	private System.IO.Stream nay;
	private bool naz;
	private int nba;
	private System.IO.Stream nbb;
	private bool naj;
	private bool nak;
	private string nam;
	private ToggleMode nan;
	private string nao;
}
