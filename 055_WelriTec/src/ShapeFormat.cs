/*
 * Holds the placement of one shape: an id, four edge coordinates, a distance and layout options
 * packed into one 16-bit word. ReadFrom and WriteTo use the same order: id, top, left, bottom,
 * right, flag word, distance. The Stream constructor just calls ReadFrom. WriteProperties copies
 * the values into a ShapeObject2 without replacing attributes it already has, and Clone makes a
 * separate copy.
 */
using WelriTec.Documents;
using WelriTec.Drawing;
using WelriTec.Fields;
using System;
using System.Drawing.Text;
using System.IO;


[CLSCompliant(false)]
class ShapeFormat : BinaryStreamHelper
  {
    internal const int RecordSize = 26;
    private int shapeId;
    private int top;
    private int left;
    private int bottom;
    private int right;
    private bool lockAnchor;
    /// <summary>
    /// horizontalOrigin, verticalOrigin, wrappingStyle and wrappingType keep the raw numbers
    /// unpacked from the flag word, and their enum properties cast them without range checks.
    /// </summary>
    private int horizontalOrigin;
    private int verticalOrigin;
    private int wrappingStyle;
    private int wrappingType;
    private bool isHidden;
    private bool isInTable;
    private bool isBelowText;
    private int distance;
    private bool isLayoutInCell;

    internal int ShapeId
    {
      get
      {
        return this.shapeId;
      }
      set
      {
        this.shapeId = value;
      }
    }

    internal int Top
    {
      get
      {
        return this.top;
      }
      set
      {
        this.top = value;
      }
    }

    internal int Left
    {
      get
      {
        return this.left;
      }
      set
      {
        this.left = value;
      }
    }

    internal int Bottom
    {
      get
      {
        return this.bottom;
      }
      set
      {
        this.bottom = value;
      }
    }

    internal int Right
    {
      get
      {
        return this.right;
      }
      set
      {
        this.right = value;
      }
    }

    internal bool LockAnchor
    {
      get
      {
        return this.lockAnchor;
      }
      set
      {
        this.lockAnchor = value;
      }
    }

    internal HorizontalOrigin HorizontalOrigin
    {
      get
      {
        return (HorizontalOrigin)this.horizontalOrigin;
      }
      set
      {
        this.horizontalOrigin = (int)value;
      }
    }

    internal VerticalOrigin VerticalOrigin
    {
      get
      {
        return (VerticalOrigin)this.verticalOrigin;
      }
      set
      {
        this.verticalOrigin = (int)value;
      }
    }

    internal TextWrappingStyle WrappingStyle
    {
      get
      {
        return (TextWrappingStyle)this.wrappingStyle;
      }
      set
      {
        this.wrappingStyle = (int)value;
      }
    }

    internal TextWrappingType WrappingType
    {
      get
      {
        return (TextWrappingType)this.wrappingType;
      }
      set
      {
        this.wrappingType = (int)value;
      }
    }

    internal bool IsHidden
    {
      get
      {
        return this.isHidden;
      }
      set
      {
        this.isHidden = value;
      }
    }

    internal bool IsInTable
    {
      get
      {
        return this.isInTable;
      }
      set
      {
        this.isInTable = value;
      }
    }

    internal bool IsBelowText
    {
      get
      {
        return this.isBelowText;
      }
      set
      {
        this.isBelowText = value;
      }
    }

    internal bool IsLayoutInCell
    {
      get
      {
        return this.isLayoutInCell;
      }
      set
      {
        this.isLayoutInCell = value;
      }
    }

    internal int Distance
    {
      get
      {
        return this.distance;
      }
      set
      {
        this.distance = value;
      }
    }

    /// <summary>
    /// Derived from left and right. Setting it moves right and keeps left, so left 100 with Width =
    /// 50 gives right 150. Changing Left later does not keep the width.
    /// </summary>
    internal int Width
    {
      get
      {
        return this.right - this.left;
      }
      set
      {
        this.right = this.left + value;
      }
    }

    internal int Height
    {
      get
      {
        return this.bottom - this.top;
      }
      set
      {
        this.bottom = this.top + value;
      }
    }


    internal ShapeFormat(Stream A_0)
    {
      this.ReadFrom(A_0);
    }

    internal ShapeFormat()
    {
    }


    internal void ReadFrom(Stream A_0)
    {
      this.shapeId = BinaryStreamHelper.ᜁ(A_0);
      this.top = BinaryStreamHelper.ᜁ(A_0);
      this.left = BinaryStreamHelper.ᜁ(A_0);
      this.bottom = BinaryStreamHelper.ᜁ(A_0);
      this.right = BinaryStreamHelper.ᜁ(A_0);
      // Bit 0 is lock anchor, bits 1–2 horizontal origin, bits 3–4 vertical origin, bits 5–8
      // wrapping style, bits 9–12 wrapping type, and bits 13, 14 and 15 are hidden, in table and
      // below text. For example, 291 (0x123) gives lockAnchor true, horizontal origin 1, vertical
      // origin 0, wrapping style 9 and wrapping type 0.
      int int16 = (int) BinaryStreamHelper.ᜂ(A_0);
      this.lockAnchor = (int16 & 1) != 0;
      this.horizontalOrigin = (int16 & 6) >> 1;
      this.verticalOrigin = (int16 & 24) >> 3;
      this.wrappingStyle = (int16 & 480) >> 5;
      this.wrappingType = (int16 & 7680) >> 9;
      this.isHidden = (int16 & 8192) != 0;
      this.isInTable = (int16 & 16384) != 0;
      this.isBelowText = (int16 & 32768) != 0;
      // An in-table shape stored as InFrontOfText is held in memory as Behind, and WriteTo
      // reverses this so the stored value round-trips.
      if (this.isInTable && this.WrappingStyle == TextWrappingStyle.InFrontOfText)
      {
        this.WrappingStyle = TextWrappingStyle.Behind;
      }
      this.distance = BinaryStreamHelper.ᜁ(A_0);
    }

    internal void WriteTo(Stream A_0)
    {
      BinaryStreamHelper.ᜁ(A_0, this.shapeId);
      BinaryStreamHelper.ᜁ(A_0, this.top);
      BinaryStreamHelper.ᜁ(A_0, this.left);
      BinaryStreamHelper.ᜁ(A_0, this.bottom);
      BinaryStreamHelper.ᜁ(A_0, this.right);
      // This must run before the packing below, which reads the field. It also changes this
      // instance, so afterwards an in-table shape reports InFrontOfText.
      if (this.WrappingStyle == TextWrappingStyle.Behind && this.isInTable)
      {
        this.WrappingStyle = TextWrappingStyle.InFrontOfText;
      }
      // Values are ORed in without masking, so each must fit its slot (origins 0–3, wrapping style
      // and type 0–15). For example, horizontalOrigin 4 would set bit 3, which belongs to the
      // vertical origin.
      int num = 0 | (this.lockAnchor ? 1 : 0) | this.horizontalOrigin << 1 | this.verticalOrigin << 3 | this.wrappingStyle << 5 | this.wrappingType << 9 | (this.isHidden ? 8192 : 0) | (this.isInTable ? 16384 : 0) | (this.isBelowText ? 32768 : 0);
      BinaryStreamHelper.ᜀ(A_0, (short) num);
      BinaryStreamHelper.ᜁ(A_0, this.distance);
    }

    /// <summary>
    /// Every field copied here is a value type, so changing the clone leaves this instance
    /// untouched.
    /// </summary>
    internal ShapeFormat Clone()
    {
      return new ShapeFormat() { distance = this.distance, isBelowText = this.isBelowText, isInTable = this.isInTable, lockAnchor = this.lockAnchor, isHidden = this.isHidden, horizontalOrigin = this.horizontalOrigin, verticalOrigin = this.verticalOrigin, shapeId = this.shapeId, wrappingStyle = this.wrappingStyle, wrappingType = this.wrappingType, top = this.top, bottom = this.bottom, right = this.right, left = this.left };
    }

  
    /// <summary>
    /// Passes the edges to ShapeWriter.ᜁ in the order top, bottom, left, right, then adds the
    /// wrapping style, wrapping type, below-text and in-table values. When A_1 is true, the two
    /// origin entries are left out.
    /// </summary>
    internal void WriteProperties(ShapeObject2 A_0, bool A_1)
    {
      ShapeWriter.ᜁ(A_0, this.Top, this.Bottom, this.Left, this.Right);
      sprᾞ table = A_0.GetAttributeTable();
      SetIfMissing(table, 4097, (object) this.WrappingStyle);
      SetIfMissing(table, 4098, (object) this.WrappingType);
      SetIfMissing(table, 4099, (object) this.IsBelowText);
      SetIfMissing(table, 954, (object) this.IsInTable);
      if (A_1)
        return;
      SetIfMissing(table, 912, (object) (WelriTec.Fields.Shape.RelativeHorizontalPosition) this.horizontalOrigin);
      SetIfMissing(table, 914, (object) (WelriTec.Fields.Shape.RelativeVerticalPosition) this.verticalOrigin);
    }


    /// <summary>
    /// A key already in the table keeps its value, so earlier settings on the shape win.
    /// </summary>
    private static void SetIfMissing(sprᾞ A_0, int A_1, object A_2)
    {
      if (!A_0.ContainsKey(A_1))
        A_0.SetValue(A_1, A_2);
    }
  }
