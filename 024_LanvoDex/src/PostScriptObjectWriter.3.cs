/*
 * Handles each parsed PostScript object by its type. Names go to the current target, integers and
 * reals are both passed to dfm.ukr as doubles, and other types get no handling. Afterwards, if the
 * current target is a content writer and its flag check returns false, the raw source bytes
 * spanned by the object are copied to its output stream.
 */
using LanvoDex.General.Paper.Font.PostScript.Objects;

internal class PostScriptObjectWriter : PostScriptReaderBase
{
    protected override void WriteObject(PostScriptObject obj)
    {
        string text;
        ByteConverter converter = (ByteConverter)obj;
        IContentWriter writer = dft() as IContentWriter;
        // Read before parsing and again afterwards to bracket the object's source bytes: a start
        // of 10 and an end of 14 copy bytes 10 to 13.
        int start = converter.dgc();
        if (writer != null)
        {
            writer.__n4e07408562bedb8b60ce05c1(false);
        }
        PSObjectTypeEnum operatorType = converter.dgf();
        switch (operatorType)
        {
            case PSObjectTypeEnum.Name:
                text = converter.dgi();
                if (text != null)
                {
                    dft().__n3fdba35f04dc8c462986c992(text);
                }
                else
                {
                    // Only reached when text is null, so this fallback always receives null.
                    __n2c624232cdd221771294dfbb(text);
                }
                break;
            case PSObjectTypeEnum.Int:
                dfm.ukr((double)converter.dgg());
                break;
            case PSObjectTypeEnum.Real:
                dfm.ukr(converter.dgh());
                break;
        }
        int end = converter.dgc();
        if (writer == null || writer.__nef2d127de37b942baad06145())
        {
            return;
        }
        for (int i = start; i < end; i++)
        {
            writer.__n4e07408562bedb8b60ce05c1().WriteByte(converter.dge().ojy(i));
        }
    }

    protected override PostScriptObject CreateObject(PostScriptSource source)
    {
        return new ByteConverter(source);
    }
}
