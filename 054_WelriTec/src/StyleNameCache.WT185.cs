// Written from its callers (EmbeddedObjectExporter's three constructors: new StyleNameCache(document.Styles), as its out
// rendering DocumentImageExporter.cs names it): the style name tables of the WordML writer, filled
// with one AddStyle per style of the document (names by istd and by style id, aliases by istd).
using System.Collections;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class StyleNameCache
{
	internal StyleNameCache(StyleCollection styles)
	{
		namesByIstd = new Hashtable();
		namesByStyleId = new Hashtable();
		aliasesByIstd = new Hashtable();
		usedNames = new ArrayList(10);
		foreach (Style style in styles)
		{
			AddStyle(style);
		}
	}
}
