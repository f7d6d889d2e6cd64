/*
 * Writes one PostScript object as a name or a number. When the output target is an spr2949, it
 * also copies the adapter bytes covered by that write into the target's byte stream. CreateWriter
 * supplies the PostScriptObjectAdapter that WriteObject casts to.
 */
using LanvoDex.General.Paper.Font.PostScript.Objects;


internal class PostScriptObjectWriter : spr1040
{
    protected override void WriteObject(PostScriptWriterBase obj)
    {
        PostScriptObjectAdapter adapter = (PostScriptObjectAdapter)obj;
        spr2949 target = this.acyd() as spr2949;
        // txj is read here and again after the switch; the bytes between the two values are the
        // ones copied at the end.
        int start = adapter.txj();

        if (target != null)
        {
            target.__n4e07408562bedb8b60ce05c1(false);
        }

        switch (adapter.txm())
        {
            case PSObjectTypeEnum.Name:
                {
                    string name = adapter.txp();
                    if (name != null)
                    {
                        this.acyd().__n3fdba35f04dc8c462986c992(name);
                    }
                    else
                    {
                        // A null name goes to __n2c624232cdd221771294dfbb instead of the target.
                        this.__n2c624232cdd221771294dfbb(name);
                    }
                    break;
                }
            case PSObjectTypeEnum.Int:
                // Integers are widened to double so both numeric kinds take the same ammd call.
                acxw.ammd((double)adapter.txn());
                break;
            case PSObjectTypeEnum.Real:
                acxw.ammd(adapter.txo());
                break;
        }

        int end = adapter.txj();
        // Copying is skipped when there is no spr2949 target or when its
        // __nef2d127de37b942baad06145 check returns true.
        if (target == null || target.__nef2d127de37b942baad06145())
        {
            return;
        }

        for (int index = start; index < end; index++)
        {
            target.__n4e07408562bedb8b60ce05c1().WriteByte(adapter.txl().aiem(index));
        }
    }

    protected override PostScriptWriterBase CreateWriter(PostScriptContext context)
    {
        return new PostScriptObjectAdapter(context);
    }
}
