/*
 * A typed list of text selections, adding nothing to List.
 */
using System.Collections.Generic;

internal class TextSelectionCollection : List<WelriTec.Documents.TextSelection>
{
}
