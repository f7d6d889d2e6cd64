/// <summary>
/// Height contract: total, first-slot and last-slot heights are read, total and current heights are
/// set, and Update takes text spacing with a transform.
/// </summary>
internal interface IDimensions
{
    [System.Runtime.CompilerServices.SpecialName]
    double get_TotalHeight();

    [System.Runtime.CompilerServices.SpecialName]
    double get_FirstSlotHeight();

    [System.Runtime.CompilerServices.SpecialName]
    double get_LastSlotHeight();

    void Update(ITextSpacing spacing, TransformBase2 transform);

    void SetTotalHeight(double height);

    void SetCurrentHeight(double height);
}
