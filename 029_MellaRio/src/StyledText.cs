using System;

internal class StyledText
{
    internal void Reset()
    {
        this.mode = ProtectionLevel.Default;
        this.chars = null;
        this.cells = null;
        this.backColor = default(System.Drawing.Color);
        this.isDirty = false;
    }

    internal void SetText(ProtectionLevel A_0, string A_1)
    {
        this.mode = A_0;
        this.chars = A_1.ToCharArray();
    }

    internal void SetText(ProtectionLevel A_0, char[] A_1)
    {
        this.mode = A_0;
        this.chars = A_1;
    }

    internal void SetEmpty()
    {
        this.mode = ProtectionLevel.Empty;
        this.chars = StyledText.EmptyChars;
    }

    internal void SetSingleChar(char A_0)
    {
        this.isDirty = true;
        this.SetEmpty();
        if (A_0 == '#')
        {
            this.cells = StyledText.HashCells;
            return;
        }
        this.cells = new int[]
        {
            StyledText.PackCell(true, 0, A_0)
        };
    }

    public bool IsDirty()
    {
        return this.isDirty;
    }

    public ProtectionLevel Mode()
    {
        return this.mode;
    }

    public char[] Chars()
    {
        return this.chars;
    }

    public string Text()
    {
        if (this.chars == null)
        {
            return "";
        }
        return new string(this.chars);
    }

    public string PadToWidth(int A_0, bool A_1)
    {
        if (this.cells == null)
        {
            return this.Text();
        }
        if (A_0 < 0)
        {
            A_0 = 0;
        }
        int markedCount = 0;
        for (int j = 0; j < this.cells.Length; j++)
        {
            if (this.IsMarked(j))
            {
                markedCount++;
            }
        }
        int extra;
        if (markedCount > 0)
        {
            extra = this.cells.Length - markedCount + A_0;
        }
        else
        {
            extra = this.cells.Length;
        }
        char[] array = new char[this.chars.Length + extra];
        int pos = array.Length;
        int textEnd = this.chars.Length;
        if (A_0 < 1)
        {
            markedCount = 0;
        }
        for (int i = this.cells.Length - 1; i > -1; i--)
        {
            bool pad = false;
            if (this.IsMarked(i))
            {
                if (markedCount < 1)
                {
                    continue;
                }
                markedCount = 0;
                pad = true;
            }
            int start = this.GetStyleBits(i);
            int count = textEnd - start;
            if (count > 0)
            {
                Array.Copy(this.chars, start, array, pos - count, count);
            }
            textEnd = start;
            pos -= count;
            if (pad)
            {
                char fill = this.GetChar(i);
                for (int r = 0; r < A_0; r++)
                {
                    array[--pos] = fill;
                }
            }
            else if (A_1)
            {
                array[--pos] = ' ';
            }
            else
            {
                array[--pos] = this.GetChar(i);
            }
        }
        if (textEnd > 0)
        {
            Array.Copy(this.chars, 0, array, 0, textEnd);
        }
        return new string(array);
    }

    internal void SetBackColor(System.Drawing.Color A_0)
    {
        this.backColor = A_0;
    }

    public System.Drawing.Color BackColor()
    {
        return this.backColor;
    }

    internal void SetAttributes(int[] A_0)
    {
        this.cells = A_0;
    }

    internal int[] Attributes()
    {
        return this.cells;
    }

    internal bool HasAnyAttribute()
    {
        if (this.cells == null)
        {
            return false;
        }
        int[] array = this.cells;
        for (int i = 0; i < array.Length; i++)
        {
            if ((array[i] & int.MinValue) != 0)
            {
                return true;
            }
        }
        return false;
    }

    public int Length()
    {
        if (this.cells != null)
        {
            return this.cells.Length;
        }
        return 0;
    }

    public bool IsMarked(int A_0)
    {
        return (this.cells[A_0] & int.MinValue) != 0;
    }

    public void SetMarked(int A_0, bool A_1)
    {
        if (A_1)
        {
            this.cells[A_0] |= int.MinValue;
            return;
        }
        this.cells[A_0] &= int.MaxValue;
    }

    public int GetStyleBits(int A_0)
    {
        return (this.cells[A_0] & 2147418112) >> 16;
    }

    internal void SetStyleBits(int A_0, int A_1)
    {
        int[] array = this.cells;
        array[A_0] &= -2147418113;
        int[] array2 = this.cells;
        array2[A_0] |= A_1 << 16;
    }

    public char GetChar(int A_0)
    {
        return (char)(this.cells[A_0] & 65535);
    }

    internal void SetChar(int A_0, char A_1)
    {
        int[] array = this.cells;
        array[A_0] &= -65536;
        int[] array2 = this.cells;
        array2[A_0] |= A_1;
    }

    internal static int PackCell(bool A_0, int A_1, char A_2)
    {
        int num2;
        if (A_0)
        {
            num2 = int.MinValue;
        }
        else
        {
            num2 = 0;
        }
        int num3 = num2;
        num3 |= A_1 << 16;
        return num3 | A_2;
    }

    private System.Drawing.Color backColor = System.Drawing.Color.Empty;

    private static readonly char[] EmptyChars = new char[0];

    private static readonly int[] HashCells = new int[]
    {
        StyledText.PackCell(true, 0, '#')
    };

    private char[] chars;

    private int[] cells;

    private ProtectionLevel mode;

    private bool isDirty;
}
