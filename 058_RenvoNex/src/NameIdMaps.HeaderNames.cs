// The cached header-name table MimePartParser.ParseHeaders builds on first use (names it checks -> case numbers).
using System.Collections.Generic;

internal partial class NameIdMaps
{
    internal static Dictionary<string, int> acft;
}
