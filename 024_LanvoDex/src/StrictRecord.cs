/*
 * Runs the same header checks as RecordBase, but requires xek to be 61463. Any field that differs
 * throws an Exception.
 */
using System;
using LanvoDex.Actions;

internal class StrictRecord : RecordBase
{
    protected override void ValidateRecord()
    {
        if (this.Header.xem() != 0
            || this.Header.xek() != 61463
            || this.Header.xej() != 0
            || this.Header.xel() != 8L)
        {
            string aierror = PdfNamedAction.b("ê´ââ±§ï¾´ê®¹í¢£íµê·¸ë¥·ê¦®í­ê§¿ì§©í§ë¡·ì¬·ãºã·¦ä®¸ä¦«ã¾­ã»¤ã»¤ã²©ã¾¬ã»¢ã³½í³¤", 18);
            throw new Exception(aierror);
        }
    }
}
