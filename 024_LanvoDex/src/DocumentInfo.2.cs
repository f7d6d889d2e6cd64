/*
 * Stores a document id, a ChartFontStyle created on demand and two text values. Each getter
 * returns a non-null object or an empty string instead of null.
 */
using System;

internal class DocumentInfo : DocumentBase {
  /// <summary>
  /// Stays Guid.Empty until SetId is called.
  /// </summary>
  private System.Guid id = Guid.Empty;
  private ChartFontStyle metadata;
  private string primaryText;
  private string secondaryText;

  [System.Runtime.CompilerServices.SpecialName]
  public ChartFontStyle Metadata() {
    // Created on the first read and kept, so repeated calls return the same instance.
    if (metadata == null) {
      metadata = new ChartFontStyle();
    }

    return metadata;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public System.Guid Id() {
    return id;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void SetId(System.Guid value) {
    id = value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public string Subject() {
    if (secondaryText == null) {
      secondaryText = string.Empty;
    }

    return secondaryText;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void SetTitle(string value) {
    // Stores the value that Subject returns.
    secondaryText = value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public string Title() {
    if (primaryText == null) {
      primaryText = string.Empty;
    }

    return primaryText;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void SetSubject(string value) {
    // Stores the value that Title returns.
    primaryText = value;
  }
}
