using System.IO;

/// <summary>
/// The names the package tree's users (PartContainer, OpcPackage, the readers and writers) give a kept part
/// (DocumentPart): its stream, its path in the package (the label, which the flat-XML reader and writer call the
/// part's name), its content type (set by the flat-XML reader and by PartContainer.GetParts, written by the flat-XML
/// writer) and a copy of it.
/// </summary>
internal partial class StreamHolder
{
	private string contentType;

	internal Stream GetStream() { return BaseStream(); }
	internal Stream fbr() { return BaseStream(); }

	internal string GetPath() { return Label(); }
	internal string fbt() { return Label(); }
	internal void fbs(string value) { Label(value); }
	internal void SetPath(string value) { Label(value); }

	internal string GetName() { return Label(); }
	internal void SetName(string value) { Label(value); }

	internal string GetContentType() { return contentType; }
	internal void SetContentType(string value) { contentType = value; }
	internal void fbo(string value) { contentType = value; }

	internal StreamHolder fbo() { return Clone(); }
}
