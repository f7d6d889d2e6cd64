/// <summary>
/// Supplies an IListMerger through get_NoteProps and a fallback Geometry.
/// </summary>
internal interface IFontSource
{
    IListMerger get_NoteProps();
    Geometry GetFallback();
}
