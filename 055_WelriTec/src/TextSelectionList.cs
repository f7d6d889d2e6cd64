/*
 * A List of TextSelection items under its own name, adding nothing.
 */
using WelriTec.Documents;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

internal class TextSelectionList : List<TextSelection>
{
    public TextSelectionList()
    {
    }
}
