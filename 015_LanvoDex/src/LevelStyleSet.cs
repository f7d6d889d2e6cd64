/// <summary>
/// Turns a numeric level into a Fill2 style taken from the context's source settings and gives it
/// this object's owner. Levels 1 to 999 read ordinary entries, and levels from 1001 up read
/// extended entries. Every other case falls back to an EmptyStyle.
/// </summary>
internal class LevelStyleSet : LevelBase
{
    private const int FirstExtendedLevel = 1001;
    private const int FirstLevel = 1;
    private const int LastLevel = 999;

    private int level;

    public int GetLevel() => level;

    public void SetLevel(int value) => level = value;

    public Fill2 CreateStyle(EvaluationContext context)
    {
        Fill2 style = ResolveStyle(context);
        style.SetOwner(GetOwner());
        return style;
    }

    private Fill2 ResolveStyle(EvaluationContext context)
    {
        Fill2 style = null;
        // Level 5 maps to GetEntry(4) and level 1003 to GetExtendedEntry(2). Level 0, negative
        // levels and level 1000 match neither branch.
        if (level >= FirstLevel && level <= LastLevel)
            style = FromLevels(context.GetSourceSettings());
        else if (level >= FirstExtendedLevel)
            style = FromExtendedLevels(context.GetSourceSettings());

        // Null settings or a null entry end up here, so CreateStyle never calls SetOwner on null.
        if (style == null)
            style = new EmptyStyle();

        return style;
    }

    private Fill2 FromExtendedLevels(ChartSourceSettings settings) => settings == null
        ? null
        : settings.GetExtendedEntry(level - FirstExtendedLevel);

    private Fill2 FromLevels(ChartSourceSettings settings) => settings == null
        ? null
        : settings.GetEntry(level - FirstLevel);

    public LevelStyleSet() { }
}
