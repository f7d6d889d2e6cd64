/*
 * Checks a row's style chain for a key, and converts table style options to and from raw flags by
 * XOR with 0x600.
 */
using WelriTec;
using WelriTec.Formatting;

internal class TableStyleHelper
{
	private TableStyleHelper()
	{
	}

	internal static bool IsRowStyleDefined(Document document, RowFormat rowFormat, int key)
	{
		ConditionalStyle style = (ConditionalStyle)document.Styles.ᜀ(rowFormat.Istd, false);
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

	internal static int ToRawFlags(WelriTec.Documents.Converters.TableStyleOptions options)
	{
		// XOR undoes itself, so FromRawFlags(ToRawFlags(x)) gives back x; for example, 0x200 maps
		// to 0x400.
		return (int)options ^ 0x600;
	}

	internal static WelriTec.Documents.Converters.TableStyleOptions FromRawFlags(int flags)
	{
		return (WelriTec.Documents.Converters.TableStyleOptions)(flags ^ 0x600);
	}
}
