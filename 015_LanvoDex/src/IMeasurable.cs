/// <summary>
/// Measures a text token's width and height as doubles, one method each.
/// </summary>
internal interface IMeasurable
{
    double MeasureWidth(TextTokenBase token);

    double MeasureHeight(TextTokenBase token);
}
