/*
 * Holds the column entries built for one renderer, creating them with the renderer's overlay
 * access, counting them by their active flag, finding them by id and producing ordered lists of
 * them for drawing. The two grouping methods split the entries into four buckets by border kind
 * and by whether the entry's series is flipped, optionally reverse them, then join the buckets.
 * The renderer field is shared by entry creation and by the margin and series lookups that decide
 * the ordering.
 */
using System.Collections;

internal class SlotCollection : CollectionBase, IItemList
{
  private PageRenderer2 renderer;

  internal SlotCollection(PageRenderer2 renderer)
  {
    this.renderer = renderer;
  }

  /// <summary>
  /// Casts the stored item back to ColumnEntry; an index outside 0 to Count-1 throws from the
  /// underlying list.
  /// </summary>
  public ColumnEntry this[int index]
  {
    get
    {
      return (ColumnEntry) this.List[index];
    }
  }

  /// <summary>
  /// The new entry is appended at the end and handed back as an ElementWriter2 so the caller can
  /// fill it in.
  /// </summary>
  public ElementWriter2 AddNew(int id)
  {
    ColumnEntry entry = new ColumnEntry(this.renderer, this.renderer.OverlayAccess(), id);
    // Writing through InnerList skips CollectionBase's OnInsert and OnValidate hooks.
    this.InnerList.Add((object) entry);
    return entry;
  }

  internal void Add(ColumnEntry entry)
  {
    this.InnerList.Add((object) entry);
  }

  /// <summary>
  /// Together with InactiveCount this always sums to Count, since each entry falls in exactly one
  /// of the two tests.
  /// </summary>
  internal int ActiveCount()
  {
    int count = 0;
    foreach (ColumnEntry entry in this.List)
    {
      if (entry.IsActive())
        ++count;
    }
    return count;
  }

  internal int InactiveCount()
  {
    int count = 0;
    foreach (ColumnEntry entry in this.List)
    {
      if (!entry.IsActive())
        ++count;
    }
    return count;
  }

  /// <summary>
  /// Returns the first entry with a matching id, so later duplicates are never found; null when
  /// nothing matches.
  /// </summary>
  internal ColumnEntry FindById(int id)
  {
    foreach (ColumnEntry entry in this.InnerList)
    {
      if (entry.Id() == id)
        return entry;
    }
    return (ColumnEntry) null;
  }

  internal ArrayList GroupSlots(bool allowRegroup, bool checkAxes)
  {
    ArrayList primary = this.FilterByKind(BorderKind.Primary, false);
    ArrayList primaryFlipped = this.FilterByKind(BorderKind.Primary, true);
    ArrayList secondary = this.FilterByKind(BorderKind.Secondary, false);
    ArrayList secondaryFlipped = this.FilterByKind(BorderKind.Secondary, true);
    bool leftReversed = this.renderer.LeftMargin().IsReversed();
    bool topReversed = this.renderer.TopMargin().IsReversed();
    // When the first series from the renderer's sheets is flipped, flipped buckets go ahead of
    // unflipped ones within each kind.
    bool normalOrder = true;
    ArrayList series = this.renderer.Sheets().GetSeries();
    if (series.Count > 0 && ((DataSeries2) series[0]).IsFlipped())
      normalOrder = false;

    // Stacking is read from the first entry of either primary bucket; either one being stacked or
    // percent-stacked is enough.
    bool stacked = false;
    if (primary.Count > 0)
    {
      DataSeries2 first = ((ColumnEntry) primary[0]).Series();
      if (first.IsStacked() || first.IsPercentStacked())
        stacked = true;
    }
    if (primaryFlipped.Count > 0)
    {
      DataSeries2 first = ((ColumnEntry) primaryFlipped[0]).Series();
      if (first.IsStacked() || first.IsPercentStacked())
        stacked = true;
    }

    bool regroup;
    // With axis checking, stacked slots follow the top margin's reversal and unstacked slots
    // reverse unless the left margin is reversed; for example unstacked with a normal left margin
    // gives true.
    if (checkAxes)
      regroup = stacked ? topReversed : !leftReversed;
    else
      regroup = stacked;

    if (regroup && allowRegroup)
    {
      // Primary buckets are reversed per run of series with the same GroupKey, while secondary
      // buckets are reversed as a whole.
      primary = this.ReverseWithinGroups(primary);
      primaryFlipped = this.ReverseWithinGroups(primaryFlipped);
      secondary.Reverse();
      secondaryFlipped.Reverse();
    }

    ArrayList result = new ArrayList();
    if (normalOrder)
    {
      result.AddRange((ICollection) primary);
      result.AddRange((ICollection) primaryFlipped);
      result.AddRange((ICollection) secondary);
      result.AddRange((ICollection) secondaryFlipped);
    }
    else
    {
      result.AddRange((ICollection) primaryFlipped);
      result.AddRange((ICollection) primary);
      result.AddRange((ICollection) secondaryFlipped);
      result.AddRange((ICollection) secondary);
    }
    return result;
  }

  private ArrayList FilterByKind(BorderKind kind)
  {
    ArrayList result = new ArrayList();
    for (int index = 0; index < this.Count; ++index)
    {
      ColumnEntry entry = this[index];
      if (entry.Kind() == kind)
        result.Add((object) entry);
    }
    return result;
  }

  internal ArrayList GroupSlotsWith(bool allowRegroup, bool checkAxes, DataSeries2 series)
  {
    ArrayList primary = this.FilterByKind(BorderKind.Primary, false);
    ArrayList primaryFlipped = this.FilterByKind(BorderKind.Primary, true);
    ArrayList secondary = this.FilterByKind(BorderKind.Secondary, false);
    ArrayList secondaryFlipped = this.FilterByKind(BorderKind.Secondary, true);
    bool leftReversed = this.renderer.LeftMargin().IsReversed();
    bool topReversed = this.renderer.TopMargin().IsReversed();

    // The passed series is only used when there are no unflipped primary entries, so it must then
    // be non-null.
    if (primary.Count > 0)
      series = ((ColumnEntry) primary[0]).Series();
    bool stacked = series.IsStacked() || series.IsPercentStacked();

    bool regroup;
    if (checkAxes)
      regroup = stacked ? topReversed : !leftReversed;
    else
      regroup = stacked;

    if (regroup && allowRegroup)
    {
      primary = this.ReverseWithinGroups(primary);
      primaryFlipped = this.ReverseWithinGroups(primaryFlipped);
      secondary.Reverse();
      secondaryFlipped.Reverse();
    }

    ArrayList result = new ArrayList();
    // Unlike GroupSlots, unflipped buckets always come first here.
    result.AddRange((ICollection) primary);
    result.AddRange((ICollection) primaryFlipped);
    result.AddRange((ICollection) secondary);
    result.AddRange((ICollection) secondaryFlipped);
    return result;
  }

  /// <summary>
  /// Runs are consecutive only: A1,A2,B1,B2,B3 gives A2,A1,B3,B2,B1, while A1,B1,A2 forms three
  /// single runs and stays unchanged.
  /// </summary>
  private ArrayList ReverseWithinGroups(ArrayList entries)
  {
    if (entries.Count <= 0)
      return entries;

    ArrayList groups = new ArrayList();
    DataSeries2 current = ((ColumnEntry) entries[0]).Series();
    ArrayList firstGroup = new ArrayList();
    firstGroup.Add(entries[0]);
    groups.Add((object) firstGroup);

    for (int index = 1; index < entries.Count; ++index)
    {
      ColumnEntry entry = (ColumnEntry) entries[index];
      if (entry.Series().GroupKey() != current.GroupKey())
      {
        current = entry.Series();
        ArrayList group = new ArrayList();
        group.Add(entries[index]);
        groups.Add((object) group);
      }
      else
      {
        ArrayList last = (ArrayList) groups[groups.Count - 1];
        last.Add(entries[index]);
      }
    }

    ArrayList result = new ArrayList();
    for (int index = 0; index < groups.Count; ++index)
    {
      ArrayList group = (ArrayList) groups[index];
      // Each run list is built here and reversed in place; for a non-empty input the returned list
      // is new, and an empty input is returned as the same list.
      group.Reverse();
      result.AddRange((ICollection) group);
    }
    return result;
  }

  private ArrayList FilterByKind(BorderKind kind, bool flipped)
  {
    ArrayList result = new ArrayList();
    for (int index = 0; index < this.Count; ++index)
    {
      ColumnEntry entry = this[index];
      if (entry.Kind() == kind && entry.Series().IsFlipped() == flipped)
        result.Add((object) entry);
    }
    return result;
  }

  public void Insert(int index, ColumnEntry entry)
  {
    this.InnerList.Insert(index, (object) entry);
  }

  /// <summary>
  /// Returns true at the first secondary entry whatever its state, or at a primary entry whose
  /// series reports active; entries of other kinds never count.
  /// </summary>
  internal bool HasAnyActive()
  {
    if (this.List == null)
      return false;
    foreach (ColumnEntry entry in this.List)
    {
      if (entry.Kind() == BorderKind.Secondary)
        return true;
      if (entry.Kind() == BorderKind.Primary && entry.Series().IsActive())
        return true;
    }
    return false;
  }
}
