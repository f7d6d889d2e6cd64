// The two 32-bit fields of the shape record (MS-ODRAW OfficeArtFSP: the shape id, then the flags word whose bits Flag0..Flag11 test) that EscherShapeProperties reads and writes.
internal partial class EscherShapeProperties
{
	private int cmw;

	private int cmx;
}
