/// <summary>
/// Keeps Condition2 items on CollectionBase; AddItem always appends, while AddIfAbsent first looks
/// for an entry whose avnn accepts the new item.
/// </summary>
internal class UniqueItemList : System.Collections.CollectionBase {
    private bool checkDuplicates = true;
    internal UniqueItemList(bool checkDuplicates) {
        this.checkDuplicates = checkDuplicates;
    }
    internal UniqueItemList() {
        checkDuplicates = true;
    }
    internal void AddItem(Condition2 item) {
        InnerList.Add((object)item);
    }
    /// <summary>
    /// A linear scan that skips null entries, so each call costs time in proportion to Count.
    /// </summary>
    internal void AddIfAbsent(Condition2 item) {
        for (int i = 0; i < Count; i++) {
            if (this[i] != null && this[i].avnn(item)) {
                return;
            }
        }
        InnerList.Add((object)item);
    }
    public Condition2 this[int index] {
        get {
            return (Condition2)InnerList[index];
        }
    }
}
