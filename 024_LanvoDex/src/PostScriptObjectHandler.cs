/*
 * Turns PostScript objects into output by type: integers, widened to double, and reals go to
 * Output.ᜀ, names are passed on, and every other type is ignored; CreateObject wraps its input in
 * sprὡ, the type ProcessObject casts to.
 */
using LanvoDex.General.Paper.Font.PostScript.Objects;

internal class PostScriptObjectHandler : ObjectHandler {
    protected override void ProcessObject(PostScriptObject A_0)
    {
        var objExecStack = (sprὡ)(object) A_0;
        PSObjectTypeEnum psObjTypeEnum = objExecStack.ReadObjectType();
        string strValue;
        switch (psObjTypeEnum)
        {
            case PSObjectTypeEnum.Name:
                strValue = objExecStack.ReadName();
                break;
            case PSObjectTypeEnum.Int:
                Output.ᜀ((double)objExecStack.ReadInteger());
                return;
            case PSObjectTypeEnum.Real:
                Output.ᜀ(objExecStack.ReadReal());
                return;
            default:
                return;
        }
        // A non-null name goes to ᜄ().ᜀ and a null one to ᜀ.
        if (strValue != null)
        {
            ᜄ().ᜀ(strValue);
        }
        else
        {
            ᜀ(strValue);
        }
    }

    protected override PostScriptObject CreateObject(spr᪻ A_0)
    {
        return new sprὡ(A_0);
    }
}
