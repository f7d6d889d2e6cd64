/*
 * Fill processing context that adds nothing to EffectProcessorBase and only passes its
 * ParentContext to the base constructor.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class FillContext : EffectProcessorBase
{
    #region 构造函数

    public FillContext(ParentContext context) : base(context)
    {}

    #endregion
}
