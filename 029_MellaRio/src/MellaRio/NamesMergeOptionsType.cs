/*
 * Name conflict choices numbered 0 to 3, Leave being the default.
 */
namespace MellaRio
{
    public enum NamesMergeOptionsType
    {
        Leave,
        Replace,
        Rename,
        MakeLocal
    }
}
