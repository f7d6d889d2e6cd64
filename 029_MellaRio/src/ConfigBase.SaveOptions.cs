// Written from its callers (for the PDF page renderer ImageRenderer and the header/footer stack
// PageSectionStack): the save options of the workbook (Workbook2.SaveOptions()) also carry the font the export falls back
// to when a cell's own font lacks the glyphs of its text. The other rendering names it DefaultFontName on the twin options
// class ConverterOptionsBase (Workbook3.DocumentProperties(), read by CellRecordWriter4); ImageRenderer stores there the
// font it settled on, PageSectionStack reads it back.
internal partial class ConfigBase
{
	internal string fallbackFontName;
}
