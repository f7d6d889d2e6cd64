/*
 * A named list type for TextSelection items that adds no members.
 */
using System.Collections.Generic;
using WelriTec.Documents;
internal class TextSelectionList:List<TextSelection>{public TextSelectionList(){}}
