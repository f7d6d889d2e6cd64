/*
 * Holds a name, text and format with an untyped item list.
 */
using System.Collections;

internal class ValueGroup2
{
	internal string Name;
	internal string Text;
	internal string Format;
	internal ArrayList Items = new ArrayList();
}
