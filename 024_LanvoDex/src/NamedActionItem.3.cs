/*
 * Holds a label and an action target, and turns them into ActionEntry2 pairs keyed by strings
 * decoded through PdfNamedAction.b. It reports no form fields.
 */
using LanvoDex.Actions;
using System.Collections;

internal class NamedActionItem : ContentElement2
{
  private string label;
  private ActionTarget3 destination;

  public string Label
  {
    get
    {
      return this.label;
    }
    set
    {
      this.label = value;
    }
  }

  public ActionTarget3 Destination
  {
    get
    {
      return this.destination;
    }
    set
    {
      this.destination = value;
    }
  }

  /// <summary>
  /// Builds exactly two entries in fixed order, label first and destination second. The destination
  /// is cast to ActionObject, and an unset field is passed on as null.
  /// </summary>
  public ActionEntry2[] __n5feceb66ffc86f38d952786c()
  {
    int key = 17;
    ArrayList arrayList = new ArrayList();
    arrayList.Add((object) new ActionEntry2(PdfNamedAction.b("\u0003\0154è\u0010\u001E\u000B<@󈼥.@\0161", key), this.label));
    arrayList.Add((object) new ActionEntry2(PdfNamedAction.b("\u0003\0154è\u0010\u001E\u000B<@󈼥.@\0161", key), (ActionObject) this.destination));
    return (ActionEntry2[]) arrayList.ToArray(typeof (ActionEntry2));
  }

  /// <summary>
  /// Returns a new empty array rather than null.
  /// </summary>
  public ActionEntry[] GetFormFields()
  {
    return new ActionEntry[0];
  }
}
