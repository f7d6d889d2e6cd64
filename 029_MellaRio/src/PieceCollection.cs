/*
 * Holds an ordered list that mixes plain strings with BorderStyle2 pieces, and tests a query
 * context or a value against it. Strings match by text, while pieces match through their own ogi
 * overloads. The Filtered flag makes a missing context or value, or a context whose lly() is kind
 * 3, count as a match. PieceCursor separately keeps an element together with a copyable target and
 * index.
 */
using System;
using System.Collections;

internal class PieceCollection : CollectionBase
{
    private bool filtered = false;

    internal string name = null;

    /// <summary>
    /// Removes at most one piece: the first BorderStyle2 whose ogk() equals type and whose fields
    /// match the arguments that this kind compares. Arguments the kind does not compare are
    /// ignored, and unknown kinds never match. For example, with type 3, first 2 and second 5, the
    /// first kind-3 piece with ogl() 2 and ogm() 5 is removed, whatever its ogo() is.
    /// </summary>
    internal void RemoveMatchingPiece(DataType2 type, int first, int second, int third, int fourth, int fifth, int sixth)
    {
        for (int i = 0; i < Count; i++)
        {
            object item = this[i];
            if (!(item is BorderStyle2))
            {
                continue;
            }

            BorderStyle2 piece = (BorderStyle2)item;
            if (piece.ogk() != type)
            {
                continue;
            }

            bool matches;
            switch (type)
            {
                case (DataType2)0:
                    matches = piece.ogl() == first && piece.ogm() == second && piece.ogo() == third;
                    break;
                case (DataType2)1:
                    matches = piece.ogl() == first && piece.ogm() == second && piece.ogo() == third && piece.ogp() == fourth;
                    break;
                case (DataType2)2:
                    matches = piece.ogl() == first && piece.ogm() == second && piece.ogo() == third && piece.ogp() == fourth && piece.ogn() == fifth;
                    break;
                case (DataType2)3:
                    matches = piece.ogl() == first && piece.ogm() == second;
                    break;
                case (DataType2)4:
                    matches = piece.ogl() == first && piece.ogm() == second && piece.ogo() == third && piece.ogp() == fourth && piece.ogn() == fifth && piece.ogi() == sixth;
                    break;
                case (DataType2)5:
                    matches = piece.ogl() == first;
                    break;
                default:
                    matches = false;
                    break;
            }

            if (matches)
            {
                // Returning right after RemoveAt means the shift in later indexes never affects
                // the loop.
                InnerList.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// A null text removes nothing and instead clears the Filtered flag. Otherwise only the first
    /// string equal to text is removed, and pieces are skipped.
    /// </summary>
    internal void RemoveByText(string text)
    {
        if (text == null)
        {
            filtered = false;
            return;
        }

        for (int i = 0; i < Count; i++)
        {
            object item = this[i];
            if (item is string && (string)item == text)
            {
                InnerList.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Appends to the current contents without clearing them first, and takes over the source's
    /// Filtered flag. Each piece is rebuilt as a new BorderStyle2 filled by ogi(original), while
    /// every other item is added as the same reference.
    /// </summary>
    internal void CopyFrom(PieceCollection source)
    {
        filtered = source.filtered;
        for (int i = 0; i < source.Count; i++)
        {
            object item = source[i];
            if (item is BorderStyle2)
            {
                BorderStyle2 original = (BorderStyle2)item;
                BorderStyle2 copy = new BorderStyle2();
                copy.ogi(original);
                InnerList.Add(copy);
            }
            else
            {
                InnerList.Add(item);
            }
        }
    }

    public bool Filtered
    {
        get
        {
            return filtered;
        }
        set
        {
            filtered = value;
        }
    }

    public object this[int index]
    {
        get
        {
            return InnerList[index];
        }
    }

    internal void AddText(string text)
    {
        InnerList.Add(text);
    }

    internal void AddPiece(BorderStyle2 piece)
    {
        InnerList.Add(piece);
    }

    internal void AddPartialPiece(DataType2 type, int first, int second, int third)
    {
        // Only the first three fields are supplied, so the remaining three are stored as zero.
        BorderStyle2 piece = new BorderStyle2(type, first, second, third, 0, 0, 0);
        InnerList.Add(piece);
    }

    internal void AddFullPiece(DataType2 type, int first, int second, int third, int fourth, int fifth, int sixth)
    {
        BorderStyle2 piece = new BorderStyle2(type, first, second, third, fourth, fifth, sixth);
        InnerList.Add(piece);
    }

    /// <summary>
    /// With no context, or a kind-3 context, the answer depends only on Filtered. Otherwise the
    /// method returns true at the first item that matches: a piece through ogi(context), or any
    /// other item whose ToString() equals context.lmd().
    /// </summary>
    internal bool MatchesQuery(EvaluationContext2 context)
    {
        if (Filtered && (context == null || context.lly() == (CellKind6)3))
        {
            return true;
        }

        if (context == null || context.lly() == (CellKind6)3)
        {
            return false;
        }

        for (int i = 0; i < Count; i++)
        {
            object item = this[i];
            if (item is BorderStyle2)
            {
                if (((BorderStyle2)item).ogi(context))
                {
                    return true;
                }
            }
            else if (item.ToString().Equals(context.lmd()))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Follows the same shape as MatchesQuery: a null value matches only when Filtered is set.
    /// Otherwise pieces test the value through ogi(value), and other items compare their ToString()
    /// text with the value's.
    /// </summary>
    internal bool ContainsItem(object value)
    {
        if (Filtered && value == null)
        {
            return true;
        }

        if (value == null)
        {
            return false;
        }

        for (int i = 0; i < Count; i++)
        {
            object item = this[i];
            if (item is BorderStyle2)
            {
                if (((BorderStyle2)item).ogi(value))
                {
                    return true;
                }
            }
            else if (item.ToString().Equals(value.ToString()))
            {
                return true;
            }
        }

        return false;
    }

    public PieceCollection() : base()
    {
    }
}

internal class PieceCursor
{
    /// <summary>
    /// Set once in the constructor and never changed, even by CopyStateFrom.
    /// </summary>
    private CellElement element;

    private CellLocation target;

    /// <summary>
    /// Starts at -1 until a caller sets a position.
    /// </summary>
    private int index = -1;

    internal PieceCursor(CellElement element)
    {
        this.element = element;
    }

    /// <summary>
    /// Copies only target and index, so this cursor stays tied to its own element.
    /// </summary>
    internal void CopyStateFrom(PieceCursor source)
    {
        target = source.target;
        index = source.index;
    }

    public CellLocation Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
        }
    }

    public int Index
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
        }
    }

    internal bool Accepts(EvaluationContext2 context)
    {
        // Every context is accepted, including null.
        return true;
    }
}
