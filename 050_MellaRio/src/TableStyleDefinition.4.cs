/*
 * Holds a built-in table style identifier and its parsed sections, as filled in by
 * TableRangeIndex.LoadStyles and read back by ResolveCellStyle.
 */
using MellaRio;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class TableStyleDefinition
{
  private TableBuiltInStyles style;
  /// <summary>
  /// Maps a section key to that section's property names and their string values.
  /// </summary>
  private Dictionary<string, Dictionary<string, string>> sections;

  [SpecialName]
  public TableBuiltInStyles GetStyle()
  {
    return this.style;
  }

  [SpecialName]
  public void SetStyle(TableBuiltInStyles value)
  {
    this.style = value;
  }

  [SpecialName]
  public Dictionary<string, Dictionary<string, string>> GetSections()
  {
    return this.sections;
  }

  [SpecialName]
  public void SetSections(Dictionary<string, Dictionary<string, string>> value)
  {
    this.sections = value;
  }
}
