/*
 * Fills with a theme color by looking up the stored scheme color in the parent context to get a
 * color row, then resolving that row's color against the same context. Clone copies the scheme
 * color and then the base state through CopyTo.
 */
using System;
using System.Collections.Generic;

internal partial class SchemeColorFill : ActionNode
{
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor GetSchemeColor()
    {
        return this.schemeColor;
    }

    public void SetSchemeColor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor value)
    {
        this.schemeColor = value;
    }

    protected override ColorValue2 ResolveColor(ParentContext context)
    {
        CellRow source = context.ResolveSchemeColor(this.GetSchemeColor());
        return source.GetColor(context, null);
    }

    public override CellRow Clone()
    {
        SchemeColorFill copy = new SchemeColorFill();
        copy.SetSchemeColor(this.GetSchemeColor());
        this.CopyTo(copy);
        return copy;
    }
}
