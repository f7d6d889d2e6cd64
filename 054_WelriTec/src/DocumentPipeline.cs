/// <summary>
/// Creates and holds the shared writing components: one settings cache, a table stream built on it,
/// a layout builder built on both, and a chunk writer over the compound file's document stream; the
/// getters return these instances.
/// </summary>
[System.CLSCompliant(false)]
internal class DocumentPipeline
{
	private CacheHeader settings;
	private TableStream styles;
	private LayoutBuilder textData;
	private ChunkWriter4 textPositionsData;
	internal DocumentPipeline(CompoundFile3 textFile)
	{
		settings = new CacheHeader();
		styles = new TableStream(settings);
		textData = new LayoutBuilder(settings, styles);
		textPositionsData = new ChunkWriter4(textFile.GetDocumentStream());
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal CacheHeader GetStyleCache()
	{
		return settings;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal TableStream GetPageBuilder()
	{
		return styles;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal LayoutBuilder GetLayoutBuilder()
	{
		return textData;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal ChunkWriter4 GetChunkWriter()
	{
		return textPositionsData;
	}
	internal SectionBuilder CreateSectionBuilder(CompoundFile3 textFile, int offset, WelriTec.Document document)
	{
		return new SectionBuilder(textFile.GetDocumentStream(), offset, document);
	}
	internal void ReleaseResources()
	{
		// After this the getters return null, so callers must not use the pipeline again.
		styles.Clear();
		styles = null;
		settings = null;
		textData = null;
		textPositionsData = null;
	}
}
