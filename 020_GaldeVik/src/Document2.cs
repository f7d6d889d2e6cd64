using System.Drawing;

internal abstract class Document2
{
	internal abstract LayoutFormat Format();

	internal abstract LayoutEntry GetEntry(int index);

	internal abstract int Count();

	internal abstract void RemoveAt(int index);

	internal abstract void Add(BarcodeItem item);

	internal abstract PathBuilderList Entries();

	internal abstract Point Position();

	internal abstract Point Margin();

	internal abstract ShapeList2 Mode();

	internal abstract void Mode(ShapeList2 value);

	protected Document2()
	{
	}
}
