/*
 * Builds a table of list definitions and level overrides from a document and exposes them as named
 * child items. ListTable.Load fills its lists from one document collection, choosing each list's
 * type from two flags and building one ListLevel per source level. It then turns a second
 * collection into StyleRef overrides whose keys are resolved through FindListIndex.
 * StyleRef.Render later uses that key to find a list in the context, writes one of its levels,
 * then applies its own override style.
 */
using LanvoDex.Actions;
using System.Collections;
using System.Runtime.CompilerServices;

class ListTable : ElementBase
{
  private MergeSpan leadingSpan;
  private MergeSpan trailingSpan;
  /// <summary>
  /// Filled only by Load, and Lists() returns this same instance; calling Load again appends to it
  /// rather than replacing it.
  /// </summary>
  private ArrayList lists = new ArrayList();
  private ArrayList overrides = new ArrayList();
  [SpecialName]
  public MergeSpan LeadingSpan()
  {
    return leadingSpan;
  }

  [SpecialName]
  public void SetLeadingSpan(MergeSpan value)
  {
    leadingSpan = value;
  }

  [SpecialName]
  public ArrayList Lists()
  {
    return lists;
  }

  [SpecialName]
  public ArrayList Overrides()
  {
    return overrides;
  }

  [SpecialName]
  public void SetOverrides(ArrayList value)
  {
    overrides = value;
  }

  [SpecialName]
  public MergeSpan TrailingSpan()
  {
    return trailingSpan;
  }

  [SpecialName]
  public void SetTrailingSpan(MergeSpan value)
  {
    trailingSpan = value;
  }

  public void Load(bfw document)
  {
    int i;
    awp source;
    sprᷞ list;

    // A null result leaves both collections unchanged, so no overrides are built either.
    arc listData = document.ᜄ();
    if (listData == null)
    {
      return;
    }

    for (i = 0; i < listData.ᜀ().Count; i++)
    {
      source = (awp)listData.ᜀ()[i];
      list = new sprᷞ();
      lists.Add(list);
      list.ᜁ(new sprᜂ((uint)source.ᜄ()));
      // The list's span is its position in the source collection, which is the same index
      // FindListIndex returns for that list's id.
      list.ᜀ(new MergeSpan(i));
      if (source.ᜂ())
      {
        list.ᜀ(sprᷞ.WlistTypeValues.HybridMultilevel);
      }
      else if (source.ᜁ())
      {
        list.ᜀ(sprᷞ.WlistTypeValues.SingleLevel);
      }
      else
      {
        list.ᜀ(sprᷞ.WlistTypeValues.Multilevel);
      }

      list.ᜀ(new sprᜂ(source.ᜀ()));
      // Both the level array and the array from ᜃ() are indexed by j, so the second must have at
      // least as many entries as the first.
      for (int j = 0; j < source.ᜅ().Length; j++)
      {
        sprᾜ levelSource = source.ᜅ()[j];
        ListLevel level = new ListLevel();
        level.ApplyLevel(document, levelSource, j, source.ᜃ()[j]);
        list.ᜉ().Add(level);
      }
    }

    StyleRef styleRef;
    for (int k = 0; k < document.ᜇ().ᜀ().Count; k++)
    {
      vn entry = (vn)document.ᜇ().ᜀ()[k];
      styleRef = new StyleRef();
      // The key is the position of the first source whose id matches, or -1 when none does; the
      // ordinal is 1-based, so the first override gets 1.
      styleRef.SetKey(new MergeSpan(FindListIndex(listData.ᜀ(), entry.ᜁ())));
      styleRef.SetOrdinal(new MergeSpan(k + 1));
      styleRef.SetStyle(new ListLevelOverride());
      for (int l = 0; l < entry.ᜂ().Length; l++)
      {
        spr᷇ overrideSource = entry.ᜂ()[l];
        styleRef.Style().ᜁ(new MergeSpan((int)overrideSource.ᜁ()));
        styleRef.Style().ᜀ(new MergeSpan(overrideSource.ᜀ()));
        ListLevel level2 = new ListLevel();
        level2.ApplyLevel(document, overrideSource.ᜂ(), l, 4095);
        styleRef.Style().ᜃ().Add(level2);
      }

      overrides.Add(styleRef);
    }
  }

  /// <summary>
  /// Linear scan that stops at the first match, so for ids 7, 3, 3 and id 3 the result is 1.
  /// </summary>
  public static int FindListIndex(ArrayList sources, int id)
  {
    int result = -1;
    for (int i = 0; i < sources.Count; i++)
    {
      awp source = (awp)sources[i];
      if (source.ᜄ() == id)
      {
        result = i;
        break;
      }
    }

    return result;
  }

  /// <summary>
  /// Always empty, so the table's content is exposed only through GetItems.
  /// </summary>
  public sprṀ[] GetEntries()
  {
    return new sprṀ[0];
  }

  sprṀ[] ElementBase.ᜀ()
  {
    return this.GetEntries();
  }

  /// <summary>
  /// The order is leading span, trailing span, every list, then every override, all under one name;
  /// both spans are added even if they were never set.
  /// </summary>
  public spr᷏[] GetItems()
  {
    string name = PdfNamedAction.DecodeString("\0", 18);
    ArrayList arrayList = new ArrayList();
    arrayList.Add(new spr᷏(name, leadingSpan));
    arrayList.Add(new spr᷏(name, trailingSpan));
    foreach (sprᷞ item in lists)
    {
      arrayList.Add(new spr᷏(name, item));
    }

    foreach (StyleRef item2 in overrides)
    {
      arrayList.Add(new spr᷏(name, item2));
    }

    return (spr᷏[])arrayList.ToArray(typeof(spr᷏));
  }

  spr᷏[] ElementBase.ᜁ()
  {
    return this.GetItems();
  }
}
class StyleRef : ElementBase
{
  private MergeSpan key;
  private ListLevelOverride style;
  private MergeSpan ordinal;
  [SpecialName]
  public MergeSpan Key()
  {
    return key;
  }

  [SpecialName]
  public void SetKey(MergeSpan value)
  {
    key = value;
  }

  [SpecialName]
  public ListLevelOverride Style()
  {
    return style;
  }

  [SpecialName]
  public void SetStyle(ListLevelOverride value)
  {
    style = value;
  }

  [SpecialName]
  public MergeSpan Ordinal()
  {
    return ordinal;
  }

  [SpecialName]
  public void SetOrdinal(MergeSpan value)
  {
    ordinal = value;
  }

  /// <summary>
  /// Only the ordinal is exposed as an entry, while the key and style become child items.
  /// </summary>
  public sprṀ[] GetEntries()
  {
    string name = PdfNamedAction.DecodeString("\0", 19);
    return new sprṀ[1]
        {
            new sprṀ(name, ordinal)
        };
  }

  sprṀ[] ElementBase.ᜀ()
  {
    return this.GetEntries();
  }

  public spr᷏[] GetItems()
  {
    string name = PdfNamedAction.DecodeString("\0", 19);
    ArrayList arrayList = new ArrayList();
    arrayList.Add(new spr᷏(name, key));
    arrayList.Add(new spr᷏(name, style));
    return (spr᷏[])arrayList.ToArray(typeof(spr᷏));
  }

  spr᷏[] ElementBase.ᜁ()
  {
    return this.GetItems();
  }

  /// <summary>
  /// Writes the referenced list's level first, then lets the override style act on the same level
  /// index; each step is skipped when its key, list or style is null.
  /// </summary>
  internal void Render(ContentNode node, sprṮ context, int levelIndex)
  {
    if (Key() != null)
    {
      sprᷞ list = (sprᷞ)context.RecordsByKey()[Key().ᜂ()];
      if (list != null)
      {
        // levelIndex must be less than that list's level count.
        ListLevel level = (ListLevel)list.ᜉ()[levelIndex];
        level.WriteLevel(node, context);
      }
    }

    if (style != null)
    {
      style.ᜀ(node, context, levelIndex);
    }
  }
}
