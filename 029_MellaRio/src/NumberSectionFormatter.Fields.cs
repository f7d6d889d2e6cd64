// Written from their uses: the field half of the partial class NumberSectionFormatter (src/NumberSectionFormatter.cs),
// held by no folder (NumberSectionFormatter.2.cs is another class merged by name). ParseFormat sets both (NumberSectionFormatter.cs:430
// chunkGroups = writer.ChunkGroups, :482 sectionFormatter = new ScientificFormatter(...)); Format, FormatValue, Register and the
// SectionFormatter property read them. The twin NumberPatternFormatter (NumberPatternFormatter.cs, out) uses them as adft and adfs.
internal partial class NumberSectionFormatter
{
	// The section's plain number writer, over the source text left once the literal chunks are taken out.
	private ScientificFormatter sectionFormatter;

	// Per part of the number, the literal chunk writers set between its digits; null for a part with none.
	private CellFormatWriter[][] chunkGroups;
}
