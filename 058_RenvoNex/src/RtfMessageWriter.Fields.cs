// RtfMessageWriter's fields: its constructors, With* setters and accessors (RtfMessageWriter.cs)
// read and write them; no part declares them. Types as the accessors give them (brj, brn: as the
// HtmlTokenizer/ContentWriter arguments they are passed as; HeaderFooterWriter passes 0 where brj goes).
using System.Text;
using RenvoNex.Implementation.IO;
using RenvoNex.Implementation.IO.Rtf;

internal partial class RtfMessageWriter
{
	private bool bqu;                // UseCompression
	private bool bqv;                // IncludeHeaders
	private ElementCallback bqw;     // Formatting
	private string bqx;              // PrimaryText
	private HeaderFooterNote bqy;    // Note
	private string bqz;              // SecondaryText
	private int bra;                 // BufferSize2
	private bool brb;                // HasBodyPart
	private Encoding brc;            // Encoding
	private bool brd;                // no encoding given (code page 1252)
	private bool bre;                // IsMultipart
	private bool brf;                // streaming
	private RtfEncapsulation brg;    // the encapsulation BuildWriter was given
	private int brh;                 // limit (-1: none)
	private bool bri;
	private int brj;
	private int brk;
	private int brl;
	private int brm;
	private bool brn;
	private bool bro;
	private bool brr;
	private bool brt;
}
