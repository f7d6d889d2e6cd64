internal partial class PartInfo
{
	internal string Name;

	internal string Content;
}
