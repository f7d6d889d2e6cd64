/*
 * Holds a fixed message string for unexpected CFF font parsing failures.
 */
using System.Drawing.Drawing2D;

using System.Drawing.Imaging;

using System.Drawing.Printing;



using System.Runtime.CompilerServices;


internal class CffMessages
{
	public const string UnexpectedParsingError = "Unexpected CFF font parsing error.";
}
