/*
 * Pairs a string with an untyped ArrayList that starts out empty.
 */
using System.Collections;

using System.Security.Cryptography;

internal class TextEntry
{
    internal string Text;
    internal System.Collections.ArrayList Items = new System.Collections.ArrayList();
}
