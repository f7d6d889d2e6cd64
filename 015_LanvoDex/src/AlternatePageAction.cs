/*
 * A PageAction variant that keeps the base read and write logic but swaps in its own header table.
 * It uses codes 534 and 535 in place of 980 and 981. It keeps the same 50-or-66 length rule and
 * throws when header validation fails.
 */
using System;

internal class AlternatePageAction : PageAction
{
    protected override bool IsExtended()
    {
        return ᜈ().ᜃ() == 535;
    }

    /// <summary>
    /// Declared new rather than override, so only calls made from this class's own methods, such as
    /// ValidateHeader below, reach this table.
    /// </summary>
    public new static ActionRecord BuildTable()
    {
        ActionRecord Header = new ActionRecord();
        Header.ᜃ(0);
        Header.ᜀ((short)534);
        Header.ᜀ((short)535);
        Header.ᜁ(61467);
        return Header;
    }
    protected override short GetCode()
    {
        if (ᜇ() != null && ᜆ() != null)
        {
            return 534;
        }

        return 535;
    }
    
    protected override int GetLength()
    {
        return ᜈ().ᜃ() == 534 ? 50 : 66;
    }
    protected override void ValidateHeader(System.IO.BinaryReader A_0)
    {
        if (ActionRecord.ᜀ(BuildTable(), A_0))
        {
            return;
        }
        throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 4));
    }
}
