#nullable disable
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Documents.Converters.BinaryDoc.Tables;

internal interface ISprmSetter
{
    /// <summary>
    /// <para>Create property property with default values.</para>
    /// </summary>
    /// <param name="code"><para>
    /// Sprm code.
    /// </para></param>
    /// <param name="defaultValue"><para>
    /// Default value.
    /// </para></param>
    /// <returns><para>
    /// Value.
    /// </para></returns>
    int CreateProperty(SprmCode code, CellAlign defaultValue);

    /// <summary>
    /// <para>Set format.</para>
    /// </summary>
    /// <param name="type"><para>
    /// Type.
    /// </para></param>
    /// <param name="index"><para>
    /// Index.
    /// </para></param>
    /// <param name="level"><para>
    /// Level.
    /// </para></param>
    /// <param name="align"><para>
    /// Align.
    /// </para></param>
    /// <param name="value"><para>
    /// Value.
    /// </para></param>
    void SetFormat(SprmCode type, int index, int level, CellAlign align, object value);
}
