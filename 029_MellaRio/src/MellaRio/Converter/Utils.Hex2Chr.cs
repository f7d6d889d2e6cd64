// Written from its callers (the calc engine's formula preparation, Collections/SpreadsheetFunctions.cs):
// the hidden-character helper of the converter's Utils. Its argument is a scrambled code (the twin engines pass
// their own hidden strings at the same places); it is not decoded: the code comes back as the character it names.
namespace MellaRio.Converter
{
    internal static partial class Utils
    {
        public static string Hex2Chr(int code)
        {
            return ((char)code).ToString();
        }
    }
}
