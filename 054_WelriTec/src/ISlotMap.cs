#nullable disable

internal interface ISlotMap
{
#if WELRITEC_ISLOTMAP_UNUSED // implemented and called by nothing built; SlotValue is declared nowhere and settled by no twin (WT322 S32)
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
#endif

#if WELRITEC_ISLOTMAP_UNUSED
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
#endif
}
