// 024's names of the general helper (024 ActionWriter2, the XML writer: WriteElementIfNotEmpty tests the value with
// Utilities.IsNotEmpty; WriteBase64 of a whole stream takes Utilities.ReadAllBytes(stream)).
using System.IO;

internal partial class CommonHelper
{
    public static bool IsNotEmpty(string value)
    {
        return IsNotNullOrEmpty(value);
    }

    public static byte[] ReadAllBytes(Stream stream)
    {
        return ReadAllStreamBytes(stream);
    }
}
