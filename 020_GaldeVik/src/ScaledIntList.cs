/*
 * Wraps an IntSequence together with a float scale. The constructors and Clone copy elements into
 * a new sequence instead of sharing the caller's one.
 */
using System;

internal class ScaledIntList
{
    private IntSequence items;

    private float scale;

    public IntSequence Items {
        get {
            return this.items;
        }
    }

    public float Scale {
        get {
            return this.scale;
        }
    }

    public void SetScale(float A_0) {
        this.scale = A_0;
    }

    public ScaledIntList() {
        this.items = new IntSequence();
    }

    /// <summary>
    /// A null array throws on Length. The scale starts at zero in every constructor.
    /// </summary>
    public ScaledIntList(int[] A_0) {
        this.items = new IntSequence();
        int[] array = A_0;
        for (int i = 0; i < array.Length; i++)
        {
            int a = array[i];
            this.items.Add(a);
        }
    }

    public ScaledIntList(IntSequence A_0) {
        this.items = new IntSequence();
        foreach (int a in A_0)
        {
            this.items.Add(a);
        }
    }

    public void Add(int A_0) {
        this.items.Add(A_0);
    }

    public void AddRange(int[] A_0) {
        this.items.AddRange(A_0);
    }

    /// <summary>
    /// The index must already exist (0 to Count-1), so an empty list always throws and the end
    /// position cannot be used.
    /// </summary>
    public void Insert(int A_0, int A_1) {
        if (A_0 < 0 || A_0 > this.items.Count - 1)
        {
            throw new IndexOutOfRangeException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1) + A_0);
        }
        this.items.Insert(A_0, A_1);
    }

    /// <summary>
    /// Only the items are copied. The clone's scale stays zero.
    /// </summary>
    public ScaledIntList Clone() {
        return new ScaledIntList(this.Items);
    }

    /// <summary>
    /// Joins the items with a separator string, placing none after the last item.
    /// </summary>
    public override string ToString() {
        string text = "";
        for (int i = 0; i < this.items.Count; i++)
        {
            if (i != this.items.Count - 1)
            {
                text = text + this.items.Get(i) + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 11);
            }
            else
            {
                text += this.items.Get(i);
            }
        }
        return text;
    }
}
