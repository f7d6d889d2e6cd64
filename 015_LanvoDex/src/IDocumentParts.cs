/// <summary>
/// Gives access to a document's parts through seven accessors: pages, resources, fonts, images,
/// annotations, links and outlines, each typed by its own root object. Attach hands the document a
/// SegmentedBuffer.
/// </summary>
internal interface IDocumentParts
{
	[System.Runtime.CompilerServices.SpecialName]
	PageRoot Pages();

	[System.Runtime.CompilerServices.SpecialName]
	ReservedTableStub Resources();

	[System.Runtime.CompilerServices.SpecialName]
	FontRoot Fonts();

	[System.Runtime.CompilerServices.SpecialName]
	PostScriptStack Images();

	[System.Runtime.CompilerServices.SpecialName]
	AnnotationRoot Annotations();

	[System.Runtime.CompilerServices.SpecialName]
	IPathSetter Links();

	[System.Runtime.CompilerServices.SpecialName]
	SectionTable Outlines();

	void Attach(SegmentedBuffer buffer);
}
