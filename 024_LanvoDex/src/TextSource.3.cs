/*
 * Keeps the value StreamLoader.pgv makes from a non-empty string, and on execution passes it with
 * the stack back to StreamLoader.pgv.
 */
using LanvoDex.ColorSpace;
using System;
using System.Collections.Generic;


internal partial class TextSource : StackOperation, IStackOperation
{
    public TextSource(string A_0)
    {
        int a = 5;
        // A null string and an empty string both throw ArgumentNullException.
        if (A_0 == null || A_0 == string.Empty)
        {
            throw new ArgumentNullException(PdfICCColor.b("", a));
        }
        sfh = StreamLoader.pgv(A_0);
    }

    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        StreamLoader.pgv(sfh, A_0);
    }
}
