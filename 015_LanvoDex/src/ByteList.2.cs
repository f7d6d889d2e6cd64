using System;

using System.Drawing.Drawing2D;
using LanvoDex.Exporting;

internal class ByteList
{
    private const int DefaultCapacity = 16;
    private byte[] content = null;
    private int lenth;
    //Constructor
    public ByteList()
    {
        this.content = new byte[DefaultCapacity];
    }
    public ByteList(int capacity)
    {
        if (capacity < 0)
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        this.content = new byte[capacity];
    }
    //Constructor end

    /// <summary>
    /// Find capacity.
    /// </summary>
    /// 
    public int Capacity
    {
        get
        {
            return this.content.Length;
        }
        set
        {
            if (value == this.content.Length)
            {
                return;
            }
            if (value < this.lenth)
            {
                throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 1));
            }
            if (value <= 0)
            {
                this.content = new byte[DefaultCapacity];
                return;
            }
            byte[] tempArray = new byte[value];
            if (this.lenth > 0)
            {
                Array.Copy(this.content, 0, tempArray, 0, this.lenth);
            }

            this.content = tempArray;
        }
    }


    /// <summary>
    /// Find lenth.
    /// </summary>
    public int Count
    {
        get
        {
            return this.lenth;
        }
    }
    /// <summary>
    /// Determine ReadOnly or false for lenth.
    /// </summary>
    public bool IsReadOnly
    {
        get
        {
            return false;
        }
    }
    /// <summary>
    /// Determine IsFixedSize or false for lenth.
    /// </summary>
    public bool IsFixedSize
    {
        get
        {
            return false;
        }
    }
    /// <summary>
    /// Determine Synchronized or false for lenth.
    /// </summary>
    public bool IsSynchronized
    {
        get
        {
            return false;
        }
    }
    /// <summary>
    /// Object used to synchronize access to the ByteList.
    /// </summary>
    public object SyncRoot
    {
        get
        {
            return this;
        }
    }
    public byte this[int i]
    {
        get
        {
            if ((i < 0) || (i >= this.lenth))
            {
                throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 6));
            }
            return this.content[i];
        }
        set
        {
            if ((i < 0) || (i >= this.lenth))
            {
                throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 2));
            }
            this.content[i] = value;
        }

    }

    /// <summary>
    /// Add a character to current ByteList.
    /// </summary>
    /// <param name="Value">Character to be added.</param>
    public int Add(byte Value)
    {
        if (this.lenth == this.content.Length)
        {
            this.EnsureCapacity(this.lenth + 1);
        }
        this.content[this.lenth] = Value;
        return this.lenth++;
    }

    /// <summary>
    /// Find position of a character within a specified range.
    /// </summary>
    /// <param name="Index">Index of the specified location.</param>
    /// <param name="Count">Amount of elements to be searched.</param>
    /// <param name="Value">Character to be searched.</param>
    public int IndexOfInRange(int Index, int Count, byte Value)
    {
        if (Index < 0 || Count < 0)
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
        if (this.lenth - Index < Count)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
        return ArrayHelper.IndexOf(this.content, Index, Count, Value);
    }

    /// <summary>
    /// Find position of a character in the whole ByteList.
    /// </summary>
    /// <param name="value">Character to be searched.</param>'
    public int IndexOfValue(byte value)
    {
        return this.IndexOfInRange(0, this.Count, value);
    }

    /// <summary>
    /// Clear ByteList.
    /// </summary>
    public void Clear()
    {

        Array.Clear(this.content, 0, this.lenth);
        this.lenth = 0;
    }

    /// <summary>
    /// Create a copy of ByteList.
    /// </summary>
    /// <returns>A copy of ByteList.</returns>
    public ByteList Clone()
    {
        ByteList PdfLameList = new ByteList(lenth);
        PdfLameList.lenth = this.lenth;
        Array.Copy(this.content, 0, PdfLameList.content, 0, lenth);
        return PdfLameList;
    }

    /// <summary>
    /// Check whether object is contained in the current ByteList.
    /// </summary>
    /// <param name="value">Object to be checked.</param>
    /// <returns>True if object is contained in the ByteList, otherwise false.</returns>
    public bool Contains(byte value)
    {
        for (int i = 0; i < lenth; i++)
        {
            if (value != content[i])
            {
                continue;
            }
            else
            {
                return true;
            }
        }
        return false;
    }
    private void EnsureCapacity(int minCapacity)
    {
        int newCapacity = default(int);
        if (this.content.Length >= minCapacity)
        {
            return;
        }

        if ((this.content.Length == 0))
        {
            newCapacity = DefaultCapacity;
        }
        else
        {
            newCapacity = (this.content.Length * 2);
        }

        if (newCapacity < minCapacity)
        {
            newCapacity = minCapacity;
        }
        this.Capacity = newCapacity;
    }

    /// <summary>
    /// Find position of the character in the current ByteList.
    /// </summary>
    /// <param name="value">Character used to reference.</param>
    /// <returns>The position of the character.</returns>
    public int IndexOf(byte value)
    {
        return Array.IndexOf<byte>(this.content, value, 0, this.lenth);
    }


    /// <summary>
    /// Find position of the character in the current ByteLsit.
    /// </summary>
    /// <param name="value">Character used to reference.</param>
    /// <param name="StartIndex">StartIndex indicating an initial index for searching.</param>
    /// <returns>The position of the character.</returns>
    public int IndexOf(byte value, int StartIndex)
    {
        if (StartIndex > this.lenth)
        {

            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        return Array.IndexOf<byte>(content, value, StartIndex, this.lenth - StartIndex);
    }


    /// <summary>
    /// Find position of the character in the current ByteList.
    /// </summary>
    /// <param name="value">Character used to reference.</param>
    /// <param name="StartIndex">StartIndex indicating an initial index for searching.</param>
    /// <param name="Count">Amount of elements to be search.</param>
    /// <returns>The position of the character.</returns>
    public int IndexOf(byte value, int StartIndex, int Count)
    {
        if (StartIndex + Count > this.lenth)
        {

            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        return Array.IndexOf<byte>(content, value, StartIndex, Count);
    }


    /// <summary>
    /// Insert a character into a specified location in the current ByteList.
    /// </summary>
    /// <param name="Index">Index indicating the specified location.</param>
    /// <param name="value">Character to be inserted.</param>
    public void Insert(int Index, byte value)
    {
        if (Index < 0 || Index > this.lenth)
        {

            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        if (this.lenth == this.content.Length)
        {

            this.EnsureCapacity(this.lenth + 1);
        }
        Array.Copy(this.content, Index, this.content, Index + 1, this.lenth - Index);

        this.content[Index] = value;
        this.lenth++;
    }

    /// <summary>
    /// Find the position of a charecter by searching from end.
    /// </summary>
    /// <param name="value">Character to be searched.</param>
    /// <returns></returns>
    public int LastIndexOf(byte value)
    {
        return this.LastIndexOf(value, this.lenth - 1, this.lenth);
    }


    /// <summary>
    /// Find the position of a charecter by searching from end.
    /// </summary>
    /// <param name="value">Character to be searched.</param>
    /// <param name="StartIndex">StartIndex indicating an initial index for searching.</param>
    /// <returns></returns>
    public int LastIndexOf(byte value, int StartIndex)
    {
        if (StartIndex >= this.lenth)
        {

            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        return LastIndexOf(value, StartIndex, StartIndex + 1);

    }


    /// <summary>
    /// Find the position of a charecter by searching from end.
    /// </summary>
    /// <param name="value">Character to be searched.</param>
    /// <param name="StartIndex">StartIndex indicating an initial index for searching.</param>
    /// <param name="Count">Amount of elements to be search.</param>
    /// <returns></returns>
    public int LastIndexOf(byte value, int StartIndex, int Count)
    {
        if (this.lenth == 0)
        {
            return -1;
        }
        if (StartIndex < 0 || Count < 0 || StartIndex >= this.lenth)
        {

            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 18));

        }
        if (Count > StartIndex + 1)
        {

            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 18));

        }
        return System.Array.LastIndexOf<byte>(this.content, value, StartIndex, Count);
    }

    /// <summary>
    /// Remove the first occurrence of a character from the ByteList.
    /// </summary>
    /// <param name="value">Character to be removed.</param>
    public void Remove(byte value)
    {

        int index = this.IndexOf(value);
        if (index >= 0)
        {
            this.RemoveAt(index);
        }
    }
    /// <summary>
    /// Remove the character at a specified location from the current ByteList.
    /// </summary>
    /// <param name="Index">Index indicating an specified location.</param>
    public void RemoveAt(int Index)
    {
        if (Index >= this.lenth)
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }

        if (Index < 0)
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }

        this.lenth--;
        if (Index < this.lenth)
        {
            Array.Copy(this.content, Index + 1, this.content, Index, this.lenth - Index);
        }

        this.content[this.lenth] = 0;
    }


    /// <summary>
    /// Remove a specified Count of characters starting from a specified index in the current ByteList.
    /// </summary>
    /// <param name="Index">Index indicating a specified location.</param>
    /// <param name="Count">Amount of elements to be removed.</param>
    public void RemoveRange(int Index, int Count)
    {

        if (Index < 0 || Count < 0)
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
        if (this.lenth - Index < Count)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
        if (Count <= 0)
        {
            return;
        }

        int offset = this.lenth;
        this.lenth -= Count;
        if (Index < this.lenth)
        {
            Array.Copy(this.content, Index + Count, this.content, Index, this.lenth - Index);
        }

        while (offset > this.lenth)
        {
            --offset;
            this.content[offset] = 0;
        }

    }

    /// <summary>
    /// Reverse ByteList.
    /// </summary>
    public void Reverse()
    {

        this.Reverse(0, this.Count);

    }

    /// <summary>
    /// Reverse ByteList.
    /// </summary>
    /// <param name="Index">Index indicating an initial location for Reversing.</param>
    /// <param name="Count">Amount of elements to be Reversed.</param>
    public void Reverse(int Index, int Count)
    {
        if (Index < 0 || Count < 0)
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        if (this.lenth - Index < Count)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        System.Array.Reverse(this.content, Index, Count);
    }

    /// <summary>
    /// Sort the current ByteList by specified Index and Count positions.
    /// </summary>
    public void Sort()
    {


        this.Sort(0, this.Count);
    }
    /// <summary>
    /// Sort the current ByteList by specified Index and Count positions.
    /// </summary>
    /// <param name="Index">Index indicating an specified location.</param>
    /// <param name="Count">Amount of elements to be sorted.</param>
    public void Sort(int Index, int Count)
    {

        if (Index < 0 || Count < 0)
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
        if (this.lenth - Index < Count)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 12));

        }
        Array.Sort<byte>(this.content, Index, Count);

    }
    /// <summary>
    /// Copy the elements of the current ByteList to a new array.
    /// </summary>
    /// <returns>An array holding the elements of the ByteList.</returns>
    public byte[] ToArray()
    {
        byte[] reversedArray = new byte[lenth];
        Array.Copy(this.content, 0, reversedArray, 0, this.lenth);
        return reversedArray;
    }
    /// <summary>
    /// Set the capacity to the actual number of characters.
    /// </summary>
    public void TrimToSize()
    {

        this.Capacity = this.lenth;

    }
    /// <summary>
    /// Build a string of all characters joined by a separator.
    /// </summary>
    /// <returns>The string representation of the ByteList.</returns>
    public override string ToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int i = 0; i < this.Count; i++)
        {
            builder.Append(this[i]);
            if (i < this.Count - 1)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 4));
            }
        }
        return builder.ToString();
    }
}
