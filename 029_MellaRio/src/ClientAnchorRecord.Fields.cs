// Rest of ClientAnchorRecord (src/ClientAnchorRecord.AnchorOptions.cs): the fields its accessors, reader and writer use, which no
// rendering declares - the anchor option bits and their two flags, the short (8-byte) form flag, the eight anchor
// coordinates (column/row cells and offsets, in the order the record stores them) and the hidden flag.
internal partial class ClientAnchorRecord
{
	private ushort esm;

	private bool esn;

	private bool eso;

	private bool esp;

	private int esq;

	private int esr;

	private int ess;

	private int est;

	private int esu;

	private int esv;

	private int esw;

	private int esx;

	private bool esy;
}
