using System.IO;

/// <summary>
/// The names the package tree's users give a link to a part (ContentPart): its stream, its target name and a copy of
/// it (PartContainer.Clone, OpcPackage.Clone).
/// </summary>
internal partial class LabeledStream
{
	internal Stream fch() { return BaseStream(); }
	internal Stream lye() { return BaseStream(); }
	internal string lyg() { return Label(); }
	internal StreamHolder fbu() { return Duplicate(); }
	internal StreamHolder CloneObject() { return Duplicate(); }
}
