/// <summary>
/// Adds nothing to TextAttributeBase beyond a public parameterless constructor.
/// </summary>
internal class DefaultChartSettings : TextAttributeBase {

    public DefaultChartSettings() {
    }
}
