/// <summary>
/// Holds static state only, so all code using these fields shares one copy.
/// </summary>
internal class ContentParser
{
    private static int bufferLength;

    private static System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> destinationMap;

    private static System.Collections.Generic.List<string> pageNames;
}
