/*
 * Plain holder for a page's flags, title, author, description and items; the strings start empty.
 */
using System.Collections;

internal class PageOptions
{
	internal bool Enabled;

	internal bool Visible;

	internal string Title = "";

	internal string Author = "";

	internal string Description = "";

	internal bool Modified;

	internal ArrayList Items = new ArrayList();
}
