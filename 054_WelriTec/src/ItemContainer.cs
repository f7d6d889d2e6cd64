/*
 * Pairs a text value with an untyped list of items.
 */
using System.Collections;
using WelriTec.Fields;

internal class ItemContainer
{
    internal string Text;
    internal ArrayList Items = new ArrayList();
}
