/*
 * Looks up properties through a table style's base chain and converts TableOptionFlags to and from
 * an int.
 */
using WelriTec;
using WelriTec.Formatting;

internal class StyleFlags
{
	private StyleFlags()
	{
	}

	internal static bool HasStyleProperty(Document document, RowFormat rowFormat, int key)
	{
		TableStyle2 style = (TableStyle2)document.Styles.FindById(rowFormat.Istd, false);
		while (style != null)
		{
			if (style.GetFrameFormat().HasKey(key) || style.GetRowFormat().HasKey(key))
			{
				return true;
			}
			style = style.GetBaseParagraphStyle();
		}
		return false;
	}

	internal static int ToNativeValue(TableOptionFlags flags)
	{
		// Both methods XOR with the same mask, so they are inverses; for example, 0x200 becomes
		// 0x400 and back again.
		return (int)flags ^ 0x600;
	}

	internal static TableOptionFlags FromNativeValue(int value)
	{
		return (TableOptionFlags)(value ^ 0x600);
	}
}
