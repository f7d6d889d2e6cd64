#nullable disable

internal interface IStringConverter
{
    /// <summary>
    /// <para>
    /// Converts the string to XML format.
    /// </para>
    /// </summary>
    /// <param name="format"><para>
    /// Format.
    /// </para></param>
    /// <returns><para>
    /// Xml formtted string.
    /// </para></returns>
    string ToXml(string format);
}
