/*
 * Holds a document loader, a theme resolver and a warning reporter; Theme falls back to
 * DefaultOptions.WarningReporter when unset or null, and caches that value on read.
 */
using System.Security;

internal class ThemedNode : ActionContext
{
	private IWarningReporter theme;

	private IDocumentLoader data;

	private IThemeResolver source;

	public IDocumentLoader Data
	{
		get { return data; }
		set { data = value; }
	}

	public IThemeResolver Source
	{
		get { return source; }
		set { source = value; }
	}

	public IWarningReporter Theme
	{
		get
		{
			if (theme == null)
			{
				theme = DefaultOptions.WarningReporter;
			}
			return theme;
		}
		set { theme = value; }
	}
}
