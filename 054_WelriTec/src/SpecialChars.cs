/*
 * Named character constants for selected control characters and punctuation marks, plus a
 * one-character backspace string, in a class that is never instantiated. Because they are const,
 * the char values are compiled into the code that uses them. Changing one takes effect in callers
 * only after those callers are rebuilt.
 */
using System.Windows.Forms;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Documents.Converters.BinaryDoc.fib;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using WelriTec.Documents.Converters.BinaryDoc.idk;
using WelriTec.Documents.Converters.BinaryDoc.itm;
using WelriTec.Documents.Converters.BinaryDoc.fsp;
using WelriTec.Documents.Converters.BinaryDoc.ole;
using WelriTec.Documents.Converters.BinaryDoc.dop;
using WelriTec.Documents.Converters.BinaryDoc.plf;
using WelriTec.Documents.Converters.BinaryDoc.msd;
using WelriTec.Documents.Converters.BinaryDoc.ord;

internal class SpecialChars
{
    /// <summary>
    /// Control characters from U+0000 through U+001E. The set is not contiguous, and several codes
    /// in that range have no constant here.
    /// </summary>
    internal const char Null = '\0';

    internal const char Acknowledge = '\u0006';

    internal const char Backspace = '\b';

    internal const char LineFeed = '\n';

    internal const char VerticalTab = '\v';

    internal const char FormFeed = '\f';

    internal const char ShiftOut = '\u000e';

    internal const char ShiftIn = '\u000f';

    internal const char DataLinkEscape = '\u0010';

    internal const char SynchronousIdle = '\u0016';

    internal const char EndOfTransmissionBlock = '\u0017';

    internal const char Cancel = '\u0018';

    internal const char EndOfMedium = '\u0019';

    internal const char Substitute = '\u001a';

    internal const char Escape = '\u001b';

    internal const char FileSeparator = '\u001c';

    internal const char GroupSeparator = '\u001d';

    internal const char RecordSeparator = '\u001e';

    /// <summary>
    /// Printable punctuation from U+0021 to U+0029, with the opening parenthesis absent.
    /// </summary>
    internal const char ExclamationMark = '!';

    internal const char DoubleQuote = '"';

    internal const char NumberSign = '#';

    internal const char DollarSign = '$';

    internal const char PercentSign = '%';

    internal const char Ampersand = '&';

    internal const char Apostrophe = '\'';

    internal const char CloseParenthesis = ')';

    /// <summary>
    /// This is static readonly rather than const, so callers read the field at run time instead of
    /// compiling in its value.
    /// </summary>
    internal static readonly string BackspaceString = "\b";

    private SpecialChars()
    {
    }
}
