// The number of sections (';'-separated parts) of the format, from its caller DefinedNameCollection's standard-format
// lookup (formats with one section are skipped there); the sections are parsed on demand as the INumberFormat members do.
internal partial class CellNumberFormat
{
    internal int SectionCount()
    {
        PrepareFormat();
        return formats.Count;
    }
}
