using System.IO;

/// <summary>
/// The names the package tree's users (PartContainer, OpcPackage, the readers and writers) give a kept part
/// (DocumentPart): its stream and its path in the package (the label).
/// </summary>
internal partial class StreamHolder
{
	internal Stream GetStream() { return BaseStream(); }
	internal Stream fbr() { return BaseStream(); }

	internal string GetPath() { return Label(); }
	internal string fbt() { return Label(); }
	internal void fbs(string value) { Label(value); }
}
