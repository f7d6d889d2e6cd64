/*
 * Fills a PageOptions subclass with four Items strings and an Author taken from identical calls,
 * then flags it enabled and modified.
 */
using LanvoDex.Actions;
using System.Collections;
internal class DefaultConfig : PageOptions
{
public DefaultConfig()
{
this.Items = new ArrayList(new string[] { PdfNamedAction.b(string.Empty, 10), PdfNamedAction.b(string.Empty, 10), PdfNamedAction.b(string.Empty, 10), PdfNamedAction.b(string.Empty, 10) });
this.Author = PdfNamedAction.b(string.Empty, 10);
this.Enabled = true;
this.Modified = true;
}
}
