// Class held by no folder: the item list of a pivot field's settings (PivotFieldSettings.Items in MellaRio.Wpf.cs), written
// from its callers: made empty with the settings, read by index and count and walked by the pivot cache writer
// (PivotCacheWriter2.WritePivotItems). A list of SubtotalOptions, as PivotFieldSettingsList beside it is of its settings.
internal class PivotItemCollection : System.Collections.Generic.List<SubtotalOptions>
{
}
