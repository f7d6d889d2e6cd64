/*
 * Helper queries for the table layout: climbing owner chains through nested tables and up to the
 * enclosing section, testing whether a string is made only of punctuation, and scanning sibling
 * runs for the nearest text range without crossing a break.
 */
using WelriTec.Fields;
using WelriTec.Interface;

internal class CellFitLayout : TableLayoutBase
{
	private bool IsNestedInTextBoxOrCell(WelriTec.Table table)
	{
		if (table.IsTextBox)
		{
			return true;
		}
		if (!table.IsInCell)
		{
			return false;
		}
		// Recurses through the owning cell's row to the outer table, so a text-box table anywhere
		// up the chain yields true.
		return IsNestedInTextBoxOrCell((table.Owner as WelriTec.TableCell).OwnerRow.OwnerTable);
	}

	private WelriTec.Section FindOwnerSection(WelriTec.DocumentObject obj)
	{
		WelriTec.DocumentObject owner = obj.Owner;
		while (owner != null)
		{
			if (owner is WelriTec.Section)
			{
				return owner as WelriTec.Section;
			}
			owner = owner.Owner;
		}
		return null;
	}

	private bool IsNonEmptyText(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return false;
		}
		string text = value;
		// Null or empty gives false; otherwise true only if every character is punctuation, so
		// "..." gives true and "a." gives false.
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (!char.IsPunctuation(c))
			{
				return false;
			}
		}
		return true;
	}

	private TextRange FindNextTextRange(IDocumentObject obj)
	{
		// Stops before a break or at the last sibling, so the result is null unless the scan
		// halted at a text range.
		while (obj != null && obj.NextSibling != null && obj.NextSibling.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Break)
		{
			if (obj.NextSibling is TextRange && ((TextRange)obj.NextSibling).DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange)
			{
				break;
			}
			obj = obj.NextSibling;
		}
		if (obj == null)
		{
			return null;
		}
		return obj.NextSibling as TextRange;
	}

	private TextRange FindPreviousTextRange(IDocumentObject obj, ref int count)
	{
		while (obj != null && obj.PreviousSibling != null && obj.PreviousSibling.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Break)
		{
			if (obj.PreviousSibling is TextRange && ((TextRange)obj.PreviousSibling).DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange)
			{
				break;
			}
			obj = obj.PreviousSibling;
			// Counts each sibling skipped, telling the caller how far back the returned range
			// lies.
			count++;
		}
		if (obj == null)
		{
			return null;
		}
		return obj.PreviousSibling as TextRange;
	}
}
