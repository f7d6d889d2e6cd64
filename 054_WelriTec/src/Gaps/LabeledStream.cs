using System.IO;

/// <summary>
/// The names the package tree's users give a link to a part (ContentPart): its stream and its target name.
/// </summary>
internal partial class LabeledStream
{
	internal Stream fch() { return BaseStream(); }
	internal Stream lye() { return BaseStream(); }
	internal string lyg() { return Label(); }
}
