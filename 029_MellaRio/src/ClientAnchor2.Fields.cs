// Rest of ClientAnchor2 (src/ClientAnchor2.cs): the fields its accessors, reader and writer use, which no rendering
// declares - the anchor option bits and their two flags, the short (8-byte) form flag, the eight anchor coordinates
// (column/row cells and offsets, in the order the record stores them) and the unused flag.
internal partial class ClientAnchor2
{
	private ushort ajax;

	private bool ajay;

	private bool ajaz;

	private bool ajba;

	private int ajbb;

	private int ajbc;

	private int ajbd;

	private int ajbe;

	private int ajbf;

	private int ajbg;

	private int ajbh;

	private int ajbi;

	private bool ajbj;
}
