/// <summary>
/// Reports a TextAnchoringType value for an implementing object.
/// </summary>
internal interface ITextAnchored
{
    [System.Runtime.CompilerServices.SpecialName]
    LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType Anchoring();
}
