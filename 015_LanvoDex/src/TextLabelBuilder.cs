/*
 * Accumulates formatted text in one StringBuilder. Each append method adds its value through a
 * format string, and Text returns everything appended so far. IsActive always returns true,
 * including through the afn interface.
 */
using System.Text;
using LanvoDex.Actions;

internal class TextLabelBuilder : afn
{
	private StringBuilder builder = new StringBuilder();

	public string Text()
	{
		return this.builder.ToString();
	}

	public bool IsActive()
	{
		return true;
	}

	bool afn.ᜀ()
	{
		return this.IsActive();
	}

	public void AppendLabel(string value)
	{
		this.builder.AppendFormat(PdfNamedAction.b("", 5), value);
	}

	public void AppendTitle(string value)
	{
		this.builder.AppendFormat(PdfNamedAction.b("", 14), value);
	}
}
