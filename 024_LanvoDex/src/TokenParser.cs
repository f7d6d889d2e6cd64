/// <summary>
/// Looks at the next header in a stream and maps its vrs code to an element type. IsTokenPresent
/// reports whether the code is one of nine accepted values. ParseToken returns that type's default
/// header. The override creates the matching element and hands it to toe. Both static methods move
/// the stream back by eight bytes after reading, so a caller can peek and then read the same header
/// again.
/// </summary>
internal class TokenParser
    : TokenParserBase
{
    internal static bool IsTokenPresent(System.IO.BinaryReader A_0)
    {
        HeaderBlock header = new HeaderBlock();
        header.__n19581e27de7ced00ff1ce50b(A_0);
        bool result;
        // For example, vrs 61470 returns true and 0 returns false; this set must stay in step with
        // the cases in ParseToken and the override.
        switch (header.vrs())
        {
            case 61447:
            case 61466:
            case 61467:
            case 61468:
            case 61469:
            case 61470:
            case 61471:
            case 61481:
            case 61482:
                result = true;
                break;
            default:
                result = false;
                break;
        }
        // Rewinding by eight bytes assumes the HeaderBlock read takes exactly that many; otherwise
        // the next read starts at the wrong offset.
        A_0.BaseStream.Position -= 8L;
        return result;
    }

    public static DefaultHeader ParseToken(System.IO.BinaryReader A_0)
    {
        HeaderBlock header = new HeaderBlock();
        header.__n19581e27de7ced00ff1ce50b(A_0);
        A_0.BaseStream.Position -= 8L;
        int type = header.vrs();
        switch (type)
        {
            case 61447:
                return ReferenceElement.zfi();
            case 61466:
                return StringElement.mow();
            case 61467:
                return NameElement.mox();
            case 61468:
                return DictionaryElement.moy();
            case 61469:
                return NumberElement.rxa();
            case 61470:
                return ArrayElement.abgq();
            case 61471:
                return NullElement.rxb();
            case 61481:
                return BooleanElement.tpn();
            // 61482 and 61469 both map to NumberElement, so they share one default header.
            case 61482:
                return NumberElement.rxa();
        }
        // An unknown code yields a header built from -1 values instead of an exception.
        DefaultHeader result = new DefaultHeader();
        result.tol((short)(-1));
        result.tok(-1L);
        result.tol(-1);
        result.ton(-1);
        return result;
    }

    protected override void __n5feceb66ffc86f38d952786c(int A_0)
    {
        int messageId = 12;
        RecordBase2 element;
        switch (A_0)
        {
            case 61447:
                element = new ReferenceElement();
                break;
            case 61466:
                element = new StringElement();
                break;
            case 61467:
                element = new NameElement();
                break;
            case 61468:
                element = new DictionaryElement();
                break;
            case 61469:
                element = new NumberElement();
                break;
            case 61470:
                element = new ArrayElement();
                break;
            case 61471:
                element = new NullElement();
                break;
            case 61481:
                element = new BooleanElement();
                break;
            case 61482:
                element = new NumberElement();
                break;
            default:
                // Unlike ParseToken, an unknown code here throws rather than giving a -1 header.
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }
        // toe is reached only after a known code has been matched.
        toe(element);
    }
}
