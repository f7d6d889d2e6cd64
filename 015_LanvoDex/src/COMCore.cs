/*
 * Keeps int-keyed objects in two parallel arrays sorted by key. Lookups run
 * ArraySearchHelper.BinarySearchInt over the first Count slots, while inserts and removals shift
 * the tail with Array.Copy. The arrays grow by doubling when an insert finds them full. Alongside
 * sit an immutable descriptor of a named resource, a set of uint constants, and WindowsTime
 * helpers that convert between DateTime and a tick count offset by a fixed constant.
 */
using System;
using LanvoDex.Actions;

[System.Diagnostics.DebuggerStepThrough()]
internal class IntKeyedSortedList
{
    const int icap = 16;
    /// <summary>
    /// Number of live entries; slots at and beyond this index in both arrays are spare.
    /// </summary>
    int isize;
    /// <summary>
    /// Keys in ascending order, parallel to iobj, so the value for ivec[i] is iobj[i].
    /// </summary>
    int[] ivec;
    object[] iobj;

    public IntKeyedSortedList() {
        this.ivec = new int[16];
        this.iobj = new object[16];
    }

    public IntKeyedSortedList(int capacity) {
        if ((capacity < 0)) {
            throw new System.ArgumentOutOfRangeException(PdfNamedAction.b("", 15));
        }
        this.ivec = new int[capacity];
        this.iobj = new object[capacity];
    }

    public int Capacity {
        get {
            return this.ivec.Length;
        }
        // A size below the live count throws, so negative values always fail. A positive size
        // copies the live entries into new arrays, while zero resets both arrays to 16 slots
        // rather than leaving them empty.
        set {
            if ((value < this.isize)) {
                throw new System.ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
            }
            if ((value != this.ivec.Length)) {
                if ((value > 0)) {
                    int[] intList = new int[value];
                    object[] objList = new object[value];
                    if ((this.isize > 0)) {
                        System.Array.Copy(this.ivec, 0, intList, 0, this.isize);
                        System.Array.Copy(this.iobj, 0, objList, 0, this.isize);
                    }
                    this.ivec = intList;
                    this.iobj = objList;
                }
                else {
                    this.ivec = new int[16];
                    this.iobj = new object[16];
                }
            }
        }
    }

    public int Count {
        get {
            return this.isize;
        }
        // Changes the live count without touching the arrays, so searches then treat that many
        // leading slots as sorted entries.
        internal set {
            this.isize = value;
        }
    }

    /// <summary>
    /// A missing key returns null, so it looks the same as a key stored with a null value;
    /// ContainsKey tells them apart.
    /// </summary>
    public object this[int key] {
        get {
            int n = this.IndexOfKey(key);

            if (n < 0)
                return null;
            return this.iobj[n];
        }
        // An existing key has its value overwritten. For a missing key, the negative search result
        // is complemented to get the insertion point, so the key is added in order instead of
        // throwing as Add does.
        set {
            int index;
            index = ArraySearchHelper.BinarySearchInt(this.ivec, 0, this.isize, key);
            if (index >= 0) {
                this.iobj[index] = value;
            } else {
                insert(~index, key, value);
            }
        }
    }

    /// <summary>
    /// Takes both arrays as given without copying or changing Count, so Count has to be set to
    /// match and the keys have to be ascending for searches to work.
    /// </summary>
    internal void ReplaceStorage(int[] keys, object[] values) {
        this.ivec = keys;
        this.iobj = values;
    }

    /// <summary>
    /// A key already present throws ArgumentException rather than overwriting.
    /// </summary>
    public void Add(int key, object value) {
        int num;
        num = ArraySearchHelper.BinarySearchInt(this.ivec, 0, this.isize, key);
        if ((num >= 0)) {
            throw new System.ArgumentException(PdfNamedAction.b("", 18));
        }
        insert(~num, key, value);
    }

    /// <summary>
    /// Allocates fresh 16-slot arrays instead of clearing in place, which drops every stored
    /// reference.
    /// </summary>
    public void Clear() {
        this.isize = 0;
        this.ivec = new int[16];
        this.iobj = new object[16];
    }

    /// <summary>
    /// MemberwiseClone keeps the fields of any subclass. The copy then gets its own empty arrays of
    /// the same capacity, so it shares no storage with this list.
    /// </summary>
    protected IntKeyedSortedList CreateEmptyCopy() {
        IntKeyedSortedList obj1 = ((IntKeyedSortedList)(this.MemberwiseClone()));
        obj1.isize = 0;
        obj1.ivec = new int[this.ivec.Length];
        obj1.iobj = new object[this.iobj.Length];

        return obj1;
    }

    public bool ContainsKey(int key) {
        return (this.IndexOfKey(key) >= 0);
    }

    public bool HasKey(int key) {
        return (this.IndexOfKey(key) >= 0);
    }

    public bool ContainsValue(object value) {
        return (this.IndexOfValue(value) >= 0);
    }

    /// <summary>
    /// For example, a full list of 16 asked for 17 grows to 32, and empty arrays grow to 16. A
    /// requested length larger than double the current size wins.
    /// </summary>
    void growResize(int length) {
        int max = 0;

        if (this.ivec.Length == 0) {
            max = 16;
        } else {
            max = this.ivec.Length * 2;
        }

        if (max < length) {
            max = length;
        }
        this.Capacity = max;
    }

    public object GetValueAt(int index) {
        if ((index < 0)) {
            throw new System.ArgumentOutOfRangeException(PdfNamedAction.b("", 4));
        }
        if ((index >= this.isize)) {
            throw new System.ArgumentOutOfRangeException(PdfNamedAction.b("", 4));
        }
        return this.iobj[index];
    }

    public int GetKeyAt(int index) {
        if ((index < 0)) {
            throw new System.ArgumentOutOfRangeException(PdfNamedAction.b("", 12));
        }
        if ((index >= this.isize)) {
            throw new System.ArgumentOutOfRangeException(PdfNamedAction.b("", 12));
        }
        return this.ivec[index];
    }

    public int IndexOfKey(int key) {
        // Every negative search result is flattened to -1, so the insertion point cannot be
        // recovered from here.
        int index = ArraySearchHelper.BinarySearchInt(this.ivec, 0, this.isize, key);
        if ((index < 0)) {
            return -1;
        } else {
            return index;
        }
    }

    public int IndexOfValue(object value) {
        // Searches only the live slots with default equality, so spare null slots never match a
        // search for null.
        return System.Array.IndexOf<object>(this.iobj, value, 0, this.isize);
    }

    /// <summary>
    /// The index has to be the insertion point from a binary search to keep keys sorted. For
    /// example, with keys [2,5,9], inserting 7 at index 2 first moves 9 to slot 3.
    /// </summary>
    void insert(int index, int key, object value) {
        if ((this.isize == this.ivec.Length)) {
            this.growResize(this.isize + 1);
        }

        if ((index < this.isize)) {
            System.Array.Copy(ivec, index, ivec, index + 1, this.isize - index);
            System.Array.Copy(this.iobj, index, this.iobj, index + 1, this.isize - index);
        }
        this.ivec[index] = key;
        this.iobj[index] = value;
        this.isize++;
    }

    public void RemoveAt(int index) {
        if ((index < 0)) {
            throw new System.ArgumentOutOfRangeException(PdfNamedAction.b("", 13));
        }
        if ((index >= this.isize)) {
            throw new System.ArgumentOutOfRangeException(PdfNamedAction.b("", 13));
        }
        // Decrementing first makes isize - index the number of entries after the removed one.
        // Clearing the vacated last slot releases its object reference.
        this.isize--;
        System.Array.Copy(this.ivec, (index + 1), this.ivec, index, (this.isize - index));
        System.Array.Copy(this.iobj, (index + 1), this.iobj, index, (this.isize - index));
        this.ivec[this.isize] = 0;
        this.iobj[this.isize] = null;
    }

    public void Remove(int key) {
        int n;
        n = this.IndexOfKey(key);
        if ((n >= 0)) {
            this.RemoveAt(n);
        }
    }

    /// <summary>
    /// Returns the backing array itself, including spare slots past Count. Writes to it change the
    /// list, and it stops being the live array once the capacity changes.
    /// </summary>
    public int[] Keys() {
        return this.ivec;
    }

    public object[] Values() {
        return this.iobj;
    }

    public void SetValueAt(int index, object value) {
        if ((index < 0)) {
            throw new System.ArgumentOutOfRangeException(PdfNamedAction.b("", 6));
        }
        if ((index >= this.isize)) {
            throw new System.ArgumentOutOfRangeException(PdfNamedAction.b("", 6));
        }
        this.iobj[index] = value;
    }

    /// <summary>
    /// With Count 0, this leaves 16 slots through the Capacity setter, not 0.
    /// </summary>
    public void TrimToSize() {
        this.Capacity = this.isize;
    }
}

/// <summary>
/// Holds an immutable name, namespace and location plus an enabled flag. Each string argument goes
/// through DataUtilities.ThrowIfEmpty before any field is assigned.
/// </summary>
internal class ResourceDescriptor
{
    readonly string name;
    readonly bool isEnabled;
    readonly string location;
    readonly string namespaceName;

    public ResourceDescriptor(string name, string namespaceName, string location, bool isEnabled) {
        int a = 14;

        DataUtilities.ThrowIfEmpty(name, PdfNamedAction.b("", a));
        DataUtilities.ThrowIfEmpty(namespaceName, PdfNamedAction.b("", a));
        DataUtilities.ThrowIfEmpty(location, PdfNamedAction.b("", a));

        this.name = name;
        this.location = location;
        this.namespaceName = namespaceName;
        this.isEnabled = isEnabled;
    }

    public string Name {
        get {
            return name;
        }
    }

    public string Namespace {
        get {
            return namespaceName;
        }
    }

    public string Location {
        get {
            return location;
        }
    }

    public bool IsEnabled {
        get {
            return isEnabled;
        }
    }
}

/// <summary>
/// Each constant is the unsigned bit pattern of the negative int in its name; for example,
/// NegativeOne has all 32 bits set, equal to unchecked((uint)-1).
/// </summary>
internal class SentinelValues
{
    internal const uint NegativeFour = 0xfffffffc;
    internal const uint NegativeThree = 0xfffffffd;
    internal const uint NegativeTwo = 0xfffffffe;
    internal const uint NegativeOne = 0xffffffff; 
}

internal class WindowsTime
{
    private const bool ifileF = false;
    private const long imajor = 504911232000000000;
    private static readonly System.DateTime ifile;

    private WindowsTime()
    {
    }

    public static void Initialize()
    {
    }

    /// <summary>
    /// Any exception from the DateTime constructor, such as for month 13 or February 30, yields
    /// DateTime.MinValue instead of propagating.
    /// </summary>
    public static System.DateTime CreateDateOrMin(int year, int month, int day, int hour, int minute, int second, int millisecond)
    {
        try
        {
            System.DateTime dt = new System.DateTime(year, month, day, hour, minute, second, millisecond);
            return dt;
        }
        catch (System.Exception)
        {
            return System.DateTime.MinValue;
        }
    }

    /// <summary>
    /// Adding the fixed offset turns a non-negative count into DateTime ticks, and the result is
    /// marked Utc. Negative input throws with the caller's parameter name. This method and ToTicks
    /// are inverses for non-negative counts.
    /// </summary>
    public static System.DateTime FromTicks(long ticks, string paramName)
    {
        if ((ticks < 0))
        {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
        long i = (ticks + 504911232000000000);
        return  new System.DateTime(i, System.DateTimeKind.Utc);
    }

    /// <summary>
    /// Subtracts the same offset, so dates earlier than the offset give a negative count and throw.
    /// The DateTime Kind is ignored, so a local value converts by its clock reading unchanged.
    /// </summary>
    public static long ToTicks(System.DateTime value, string paramName){
        long i = (value.Ticks - 504911232000000000);
        if ((i < 0 ))
        {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
        return i;
    }

    public static System.DateTime GetNow() {
        return System.DateTime.Now;
    }

    public static System.DateTime ToLocal(System.DateTime dt) {
        return dt.ToLocalTime();
    }

    static WindowsTime() {
        ifile = new System.DateTime(2006, 1, 5, 19, 9, 1);
    }
}
