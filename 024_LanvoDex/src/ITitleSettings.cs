/// <summary>
/// Gets and sets the IChartAxis holding a title, and reports its TitlePosition and its locked and
/// hidden flags, with ApplyTitleDefaults as a separate call.
/// </summary>
internal interface ITitleSettings
{
    [System.Runtime.CompilerServices.SpecialName]
    IChartAxis TitleHolder();
    [System.Runtime.CompilerServices.SpecialName]
    void TitleHolder(IChartAxis axis);
    [System.Runtime.CompilerServices.SpecialName]
    LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition Position();
    [System.Runtime.CompilerServices.SpecialName]
    bool IsLocked();
    [System.Runtime.CompilerServices.SpecialName]
    bool IsHidden();
    void ApplyTitleDefaults();
}
