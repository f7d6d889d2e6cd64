internal class ColumnBounds
{
    internal ushort left;
    internal ushort right;
    internal ushort level;
    internal int sheetIndex = -1;
    internal ushort height;
    internal Worksheet2 host;

#if MELLARIO_COLUMNBOUNDS_UNUSED // called by nothing built (its constructor's callers ShapeFormat2.2, LayerState, LordeTo.3, BiffSheetReader.2 are out); the chart size in pixels it reads (PageSetup().GetLeft/GetRight; the twin LayoutCursor.Measure takes it from SheetContext.StyledCell) is held nowhere on Worksheet2/PageSetup2
    internal ColumnBounds(Worksheet2 host, int height, bool update)
    {
        this.host = host;
        this.level = 1;
        if (update)
        {
            this.UpdateBounds(height);
        }
    }

    internal void UpdateBounds(int height)
    {
        this.left = (ushort)(this.host.PageSetup().GetLeft() * 20 * 72f / this.host.Records().GetDpi() + 0.5 - 135.0);
        this.right = (ushort)(this.host.PageSetup().GetRight() * 20 * 72f / this.host.Records().GetDpi() + 0.5 - 135.0);
        if (this.left > 32767)
        {
            this.left = 0;
            this.right = 0;
        }
        else
        {
            if (this.right > 32767)
            {
                this.left = 0;
                this.right = 0;
            }
        }
        this.height = (ushort)(height * 20);
    }
#endif

    internal void CopyFrom(ColumnBounds source)
    {
        this.left = source.left;
        this.right = source.right;
        this.level = source.level;
        this.sheetIndex = source.sheetIndex;
        this.height = source.height;
    }

    internal bool IsSameBounds(ColumnBounds other, FontInfo2 font)
    {
        bool result;
        if (this.left != other.left)
        {
            result = false;
        }
        else
        {
            if (this.right != other.right)
            {
                result = false;
            }
            else
            {
                if (this.level != other.level)
                {
                    result = false;
                }
                else
                {
                    if (this.sheetIndex != -1)
                    {
                        return this.GetRenderState().IsFormatEqual(font);
                    }
                    result = false;
                }
            }
        }
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal FontInfo2 GetRenderState()
    {
        if (this.sheetIndex != -1)
        {
            return (FontInfo2)this.host.Records().GetFonts()[(this.sheetIndex <= 4) ? this.sheetIndex : (this.sheetIndex - 1)];
        }
        return null;
    }
}
