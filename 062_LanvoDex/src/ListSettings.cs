using System.Collections.Generic;

/// <summary>
/// List settings
/// </summary>
internal class ListSettings
{
  /// <summary>
  /// field spacing
  /// </summary>
  private float spacing;

  /// <summary>
  /// Gets the entries.
  /// </summary>
  /// <value>The entries.</value>
  public System.Collections.ArrayList Entries
  {
    get
    {
      return entries;
    }
  }

  /// <summary>
  /// Gets or sets the spacing.
  /// </summary>
  /// <value>The spacing.</value>
  public float Spacing
  {
    get
    {
      return spacing;
    }
    set
    {
      spacing = value;
    }
  }

  /// <summary>
  /// field entries
  /// </summary>
  private System.Collections.ArrayList entries =
    new System.Collections.ArrayList();
}
