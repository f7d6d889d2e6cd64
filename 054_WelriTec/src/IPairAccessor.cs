#nullable disable

internal interface IPairAccessor
{
    /// <summary>
    /// <para>Desired text direction for this row.</para>
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    FrameSpacing First();

    /// <summary>
    /// <para>Desired text direction for this row, when converting this row to DrawingML.</para>
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    FrameSpacing Second();
}
