/// <summary>
/// Holds six BorderStyle children, all created by the constructor, and serialises a marker of 24
/// followed by each child in the order Pages, Fonts, Images, Forms, Links, Outlines. Reading throws
/// when BinaryHelper.hxg returns anything but 24, then reads into the existing child instances, so
/// read and write order must stay identical.
/// </summary>
internal class ResourceCatalog : Node
{
	internal BorderStyle Pages { get; set; }

	internal BorderStyle Fonts { get; set; }

	internal BorderStyle Images { get; set; }

	internal BorderStyle Forms { get; set; }

	internal BorderStyle Links { get; set; }

	internal BorderStyle Outlines { get; set; }

	protected override void ReadEntries(System.IO.BinaryReader reader)
	{
		if (BinaryHelper.hxg(reader) != 24)
		{
			throw new System.Exception(" ");
		}
		Pages.__n5feceb66ffc86f38d952786c(reader);
		Fonts.__n5feceb66ffc86f38d952786c(reader);
		Images.__n5feceb66ffc86f38d952786c(reader);
		Forms.__n5feceb66ffc86f38d952786c(reader);
		Links.__n5feceb66ffc86f38d952786c(reader);
		Outlines.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void WriteEntries(System.IO.BinaryWriter writer)
	{
		BinaryHelper.hxg(writer, (short)24);
		Pages.__n06de973bb45531d52cdbd483(writer);
		Fonts.__n06de973bb45531d52cdbd483(writer);
		Images.__n06de973bb45531d52cdbd483(writer);
		Forms.__n06de973bb45531d52cdbd483(writer);
		Links.__n06de973bb45531d52cdbd483(writer);
		Outlines.__n06de973bb45531d52cdbd483(writer);
	}

	public ResourceCatalog()
	{
		Pages = new BorderStyle();
		Fonts = new BorderStyle();
		Images = new BorderStyle();
		Forms = new BorderStyle();
		Links = new BorderStyle();
		Outlines = new BorderStyle();
	}
}
