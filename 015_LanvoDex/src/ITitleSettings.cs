/*
 * Chart title settings contract. A ChartDocument host is read and written through get_ and set_
 * methods, position, visibility and support are reported, and ApplyNamedActions takes no
 * arguments.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal interface ITitleSettings
{
    [System.Runtime.CompilerServices.SpecialName]
    ChartDocument get_ChartHost();

    [System.Runtime.CompilerServices.SpecialName]
    void set_ChartHost(ChartDocument host);

    [System.Runtime.CompilerServices.SpecialName]
    TitlePosition Position();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsTitleVisible();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsSupported();

    void ApplyNamedActions();
}
