/*
 * Holds data used when laying out and drawing shapes: text-frame settings, picture entries with a
 * stacking index, a list that puts those entries in drawing order, and a pair of font names with a
 * size. PictureItemList.Sort orders its DrawingMLInfo entries through DrawingMLInfo.CompareTo,
 * which ranks by ShapeIndex and then places entries without a picture after those with one.
 * TextFrameSettings and FontSpec only carry values and have no behaviour of their own.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Rendering;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Documents;

/// <summary>
/// Layout settings of a text frame.
/// </summary>
internal class TextFrameSettings
{
    public DrawingTextDirection TextDirection;
    public RectangleF Bounds;
    public VerticalAlignment VerticalAlignment;
    public HorizontalAlignment HorizontalAlignment;
    public PageSetup PageSetup;
    public bool Flag;
    public float Offset;
    public Paddings Paddings;
    public List<LayoutItem> Items;
    /// <summary>
    /// Scale starts at 1; every other field keeps its type's default until a caller sets it.
    /// </summary>
    public float Scale = 1f;

    public TextFrameSettings()
    {
    }
}

/// <summary>
/// Stores a picture together with its layout and stacking index.
/// </summary>
internal class DrawingMLInfo : IComparable, IDisposable
{
    DocPicture docPicture;
    ShapeLayout shapeRenderer;
    bool isInsideTable;
    long shapeIndex;
    bool isRotated;

    public DocPicture DocPicture
    {
        get
        {
            return docPicture;
        }
        set
        {
            docPicture = value;
        }
    }
    public ShapeLayout ShapeRenderer
    {
        get
        {
            return shapeRenderer;
        }
        set
        {
            shapeRenderer = value;
        }
    }
    public bool IsInsideTable
    {
        get
        {
            return isInsideTable;
        }
        set
        {
            isInsideTable = value;
        }
    }
    public long ShapeIndex
    {
        get
        {
            return shapeIndex;
        }
        set
        {
            shapeIndex = value;
        }
    }
    public bool IsRotated
    {
        get
        {
            return isRotated;
        }
        set
        {
            isRotated = value;
        }
    }

    public DrawingMLInfo()
    {
    }

    /// <summary>
    /// Only drops the two references; the picture and layout objects themselves are not disposed
    /// here.
    /// </summary>
    public void Dispose()
    {
        if (docPicture != null)
        {
            docPicture = null;
        }
        if (shapeRenderer != null)
        {
            shapeRenderer = null;
        }
    }

    #region IComparable Members
    /// <summary>
    /// Orders ascending by ShapeIndex; on equal indexes an entry with a null DocPicture sorts after
    /// one that has a picture, and two entries that both have or both lack a picture compare equal.
    /// Any argument that is not a DrawingMLInfo, null included, throws NotImplementedException.
    /// </summary>
    public int CompareTo(object obj)
    {
        int n = 5;
        if (obj is DrawingMLInfo)
        {
            DrawingMLInfo drawingMLInfo = (obj as DrawingMLInfo);

            if (ShapeIndex > drawingMLInfo.ShapeIndex)
            {
                return 1;
            }
            if (ShapeIndex < drawingMLInfo.ShapeIndex)
            {
                return -1;
            }
            if (DocPicture == null)
            {
                if (drawingMLInfo.DocPicture == null)
                {
                    return 0;
                }
                return 1;
            }
            if (drawingMLInfo.DocPicture == null)
            {
                return -1;
            }
            return 0;
        }
        else
        {
            throw new NotImplementedException(BookmarkStart.b("갵ﯹﺻ鷝", n));
        }
    }
    #endregion
}
/// <summary>
/// Stores pictures in their drawing order.
/// </summary>
internal class PictureItemList : List<DrawingMLInfo>
{
    /// <summary>
    /// Sorts the elements in ascending order.
    /// </summary>
    public new void Sort()
    {
        // Because it is declared with new, a call through a List<DrawingMLInfo> reference runs
        // List.Sort instead. For each position i from the end, every earlier element that compares
        // greater is swapped in, leaving the largest of positions 0..i at i. Example with
        // ShapeIndex values [3,1,2]: i=2 swaps with 3 giving [2,1,3], then i=1 swaps with 2 giving
        // [1,2,3].
        if (Count != 0)
        {
            for (int i = Count - 1; i >= 0; i--)
            {
                for (int j = i - 1; j >= 0; j--)
                {
                    DrawingMLInfo first = base[i];
                    DrawingMLInfo second = base[j];
                    if (first.CompareTo(second) < 0)
                    {
                        // Swap only exchanges the two local variables, so both are written back
                        // into the list afterwards.
                        Swap(ref first, ref second);
                        base[i] = first;
                        base[j] = second;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Swaps the placement of the supplied arguments.
    /// </summary>
    /// <param name="i">The first element to be swapped.</param>
    /// <param name="j">The second element to be swapped.</param>
    public void Swap(ref DrawingMLInfo i, ref DrawingMLInfo j)
    {
        DrawingMLInfo tempSwap = i;
        i = j;
        j = tempSwap;
    }

    public PictureItemList()
    {
    }
}

/// <summary>
/// Holds two font names and a size.
/// </summary>
internal class FontSpec
{
    internal float Size;
    internal string PrimaryName = string.Empty;
    internal string SecondaryName = string.Empty;

    /// <summary>
    /// Creates an instance of FontSpec
    /// </summary>
    /// <param name="primaryName">First name</param>
    /// <param name="secondaryName">Second name</param>
    /// <param name="size">Size value</param>
    public FontSpec(string primaryName, string secondaryName, float size)
    {
        // The arguments are stored as given, so null names replace the empty-string defaults.
        PrimaryName = primaryName;
        SecondaryName = secondaryName;
        Size = size;
    }
}
