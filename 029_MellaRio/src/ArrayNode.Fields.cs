// Written from their uses: the field half of the fraction section writer ArrayNode (src/ArrayNode.cs), held by
// no folder. ParseFormat sets each field and Format/Register read them; the types are those assigned in ParseFormat. The twin
// rendering NumberFormatParser.2.cs (out) names them at the same statements: igr = WholePart (:193/198), igs = WholeOnlyPart
// (:441/446/451), igt = NumeratorPart (:290/294), igu = DenominatorPart (:419/423), igv = Indexes (:431-434), igw = WholeFlags
// (:194/445), igx = Denominator (:305-427, the fixed denominator, or minus the denominator's digit count).
internal partial class ArrayNode
{
	// The whole-number part's writer; null when the format has no whole part.
	private ScaledNumberWriter igr;

	// The writer of a value with no fraction (the aligned whole part, else igr).
	private ScaledNumberWriter igs;

	// The numerator's writer.
	private ScaledNumberWriter igt;

	// The denominator's writer.
	private ValueWriterBase igu;

	// The column indexes of all parts, as GetColumnIndexes returns them.
	private int[] igv;

	// The column indexes of the whole part.
	private int[] igw;

	// The fixed denominator when positive; otherwise minus the number of denominator digits.
	private int igx;
}
