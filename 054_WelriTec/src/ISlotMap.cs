#nullable disable

internal interface ISlotMap
{
    /// <summary>
    /// <para>Get model row property.</para>
    /// </summary>
    /// <param name="sprmCode"><para>
    /// Sprm code.
    /// </para></param>
    /// <returns><para>
    /// Value.
    /// </para></returns>
    SlotValue GetValue(int sprmCode);

    /// <summary>
    /// <para>Set model row property.</para>
    /// </summary>
    /// <param name="sprmCode"><para>
    /// Sprm code.
    /// </para></param>
    /// <param name="value"><para>
    /// Value.
    /// </para></param>
    void SetValue(int sprmCode, SlotValue value);
}
