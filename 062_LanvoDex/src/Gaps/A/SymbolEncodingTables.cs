// The Symbol and MacExpert built-in encodings as EncodingMaps, named as 024 TextOperandParser.10 (CreateEncoding) makes them
// (062 LanvoDex.Asp.3 names them NamedActionSequence / MacExpertEncodingTable); no table of either is held by any file, so the
// maps start empty: GetName answers .notdef, GetCode 0 (TextOperandParser_10 keeps a Symbol font's codes as they are). Written from the callers.
internal class StandardEncoding2 : EncodingMap
{
    public StandardEncoding2()
    {
    }
}

internal class ActionSetup : EncodingMap
{
    public ActionSetup()
    {
    }
}
