/*
 * Procedure passes its source string to akr.ᜀ once, at construction, and keeps the result in oxi.
 * Each PushValues call hands that stored result and the target stack to akr.ᜀ.
 */
using System;
using System.Collections.Generic;

internal partial class Procedure : StackOperation, IStackOperation
{
    #region 构造函数

    public Procedure(string A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Annotations.Pdf3DRendermode.b("", 2));
        }
        // An empty string throws the same exception type as null, so callers cannot tell the two
        // apart by type.
        if (A_0 == string.Empty)
        {
            throw new ArgumentNullException(LanvoDex.Annotations.Pdf3DRendermode.b("", 2));
        }
        this.oxi = akr.ᜀ(A_0);
    }

    #endregion

    #region 方法

    public override void PushValues(Stack<object> A_0)
    {
        akr.ᜀ(this.oxi, A_0);
    }

    #endregion
}
