// The font search criterion the font-data finder takes (IFontDataFinder.Find(criteria) / Find(formats, criteria), IFontFaceFactory
// .CreateFromSource(criteria), 062 FinderFactory): the base of 062 NamedFindCriteria (a font name; 015 renders the pair as
// NamedValueBase / NamedValue2). No folder holds the base; the callers only hand it on, so it declares nothing of its own.
internal abstract class FindCriteria
{
}
