/// <summary>
/// Measures an ItemListBase as a double and maps one Dimensions value to a scaled Dimensions.
/// </summary>
internal interface ScaleBase
{
    double Measure(ItemListBase items);

    Dimensions Scale(Dimensions size);
}
