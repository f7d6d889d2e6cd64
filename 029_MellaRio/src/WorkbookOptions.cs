/// <summary>
/// Holds workbook flags, text fields and two nested settings objects. No field has an initializer,
/// so the constructor always creates a new LabelOptions and a new DocumentProperties, and Settings
/// and Options start non-null.
/// </summary>
internal class WorkbookOptions
{
  internal bool IsHidden;
  internal bool IsLocked;
  internal string Caption;
  internal string Path;
  internal string Source;
  internal string Description;
  internal LabelOptions Settings;
  internal DocumentProperties Options;
  internal string Label;
  internal string Note;

  internal WorkbookOptions()
  {
    if (this.Settings == null)
      this.Settings = new LabelOptions();
    if (this.Options != null)
      return;
    this.Options = new DocumentProperties();
  }
}
