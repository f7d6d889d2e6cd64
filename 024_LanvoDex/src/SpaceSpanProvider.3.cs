/*
 * Defines a span provider whose one override always reports the Space member of the basic layout
 * span type enumeration.
 */
using LanvoDex;
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.Actions;
using LanvoDex.Lists;
using System.Drawing.Imaging;

internal class SpaceSpanProvider
:
    SpanProviderBase
{
    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType GetSpanType()
    {
        // Returns the same constant on every call, independent of any instance state.
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
    }

}
