/// <summary>
/// Groups drawing settings behind SpecialName members. Brush (an spr581), Outline (a PenFactory),
/// BlackWhiteMode (a DmlBWMode), Fill (an EffectWriter) and Effects (a Shape3D) are read-only. Pen
/// (a ChartItem) and Layer (a Scene3D2) also have setters, so these two are the only settings that
/// can be replaced through this contract.
/// </summary>
internal interface IColorSettings
{
    [System.Runtime.CompilerServices.SpecialName]
    spr581 Brush();
    [System.Runtime.CompilerServices.SpecialName]
    ChartItem Pen();
    [System.Runtime.CompilerServices.SpecialName]
    void Pen(ChartItem value);
    [System.Runtime.CompilerServices.SpecialName]
    PenFactory Outline();
    [System.Runtime.CompilerServices.SpecialName]
    LanvoDex.General.Paper.Drawing.Rendering.Dml.Common.DmlBWMode BlackWhiteMode();
    [System.Runtime.CompilerServices.SpecialName]
    EffectWriter Fill();
    [System.Runtime.CompilerServices.SpecialName]
    Scene3D2 Layer();
    [System.Runtime.CompilerServices.SpecialName]
    void Layer(Scene3D2 value);
    [System.Runtime.CompilerServices.SpecialName]
    Shape3D Effects();
}
