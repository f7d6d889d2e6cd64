// Interface held by no folder in this library (the referenced PDF library has an internal one of the same name): the one
// the pivot calculated item PivotCacheFieldEntry (MellaRio.Wpf.cs) declares. No built file calls anything through it, so it
// names no members.
internal interface INamedItem
{
}
