/*
 * Looks up a key through a chain of table styles and converts style options to and from integer
 * flags.
 */
using WelriTec;
using WelriTec.Documents.Converters;
using WelriTec.Formatting;

internal class TableStyleOptionsHelper
{
	private TableStyleOptionsHelper()
	{
	}

	internal static bool IsStyleOptionSet(Document document, RowFormat rowFormat, int key)
	{
		TableStyle2 style = (TableStyle2)document.Styles.ᜀ(rowFormat.Istd, false);
		// Starts at the row's style and follows the chain returned by ᜊ, checking two attribute
		// sets at each level until the chain reaches null.
		while (style != null)
		{
			if (style.ᜋ().HasKey(key))
			{
				return true;
			}
			if (style.ᜉ().HasKey(key))
			{
				return true;
			}
			style = style.ᜊ();
		}
		return false;
	}

	internal static int ToStyleFlags(TableStyleOptions options)
	{
		// XOR with the same mask undoes itself, so FromStyleFlags(ToStyleFlags(x)) returns x.
		return (int)options ^ 0x600;
	}

	internal static TableStyleOptions FromStyleFlags(int flags)
	{
		return (TableStyleOptions)(flags ^ 0x600);
	}
}
