using System.IO;

/// <summary>
/// The names the package tree's users (PartContainer, OpcPackage, the readers and writers) give a kept part
/// (DocumentPart): its stream, its path in the package (the label, which the flat-XML reader and writer call the
/// part's name), its content type (set by the flat-XML reader and by PartContainer.GetParts, written by the flat-XML
/// writer; kept where FileName() keeps it, the name Core.WeOnlyXmlNodeReader and DocxPackageWriter.3.2 give it) and a copy of it.
/// </summary>
internal partial class StreamHolder
{
	internal Stream GetStream() { return BaseStream(); }
	internal Stream fbr() { return BaseStream(); }

	internal string GetPath() { return Label(); }
	internal string fbt() { return Label(); }
	internal void fbs(string value) { Label(value); }
	internal void SetPath(string value) { Label(value); }

	internal string GetName() { return Label(); }
	internal void SetName(string value) { Label(value); }

	internal string GetContentType() { return FileName(); }
	internal void SetContentType(string value) { FileName(value); }
	internal void fbo(string value) { FileName(value); }

	internal StreamHolder fbo() { return Clone(); }
}
