internal partial class DocumentPainter : DocumentLayouter, System.IDisposable {
    /// <summary>
    /// Returns the axis-aligned box enclosing the rectangle after turning it about its own centre;
    /// for example, a 4 by 2 rectangle at the origin turned a quarter turn gives a 2 by 4 box at
    /// (1, -1), still centred on (2, 1).
    /// </summary>
    internal System.Drawing.RectangleF RotateBounds(System.Drawing.RectangleF rect, float rotation) {
        // Empty input goes straight to RectangleF.Empty instead of having its corners rotated.
        if (rect.IsEmpty)
        {
            return System.Drawing.RectangleF.Empty;
        }
        // Only 0, 360 and -360 skip the corner math and return the input as is; any other value,
        // including larger full-turn multiples, is rotated.
        if (rotation == -360f || rotation == 360f || rotation == 0)
        {
            return rect;
        }
        // All four corners are turned because which corner ends up at each extreme depends on the
        // angle.
        System.Drawing.PointF center = new System.Drawing.PointF(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
        System.Drawing.PointF p1 = new System.Drawing.PointF(rect.X, rect.Y);
        System.Drawing.PointF p2 = new System.Drawing.PointF(rect.X + rect.Width, rect.Y);
        System.Drawing.PointF p3 = new System.Drawing.PointF(rect.X + rect.Width, rect.Y + rect.Height);
        System.Drawing.PointF p4 = new System.Drawing.PointF(rect.X, rect.Y + rect.Height);
        System.Drawing.PointF rotatedP1 = RotatePoint(p1, center, rotation);
        System.Drawing.PointF rotatedP2 = RotatePoint(p2, center, rotation);
        System.Drawing.PointF rotatedP3 = RotatePoint(p3, center, rotation);
        System.Drawing.PointF rotatedP4 = RotatePoint(p4, center, rotation);
        float minX = System.Math.Min(rotatedP1.X, System.Math.Min(rotatedP2.X, System.Math.Min(rotatedP3.X, rotatedP4.X)));
        float minY = System.Math.Min(rotatedP1.Y, System.Math.Min(rotatedP2.Y, System.Math.Min(rotatedP3.Y, rotatedP4.Y)));
        float maxX = System.Math.Max(rotatedP1.X, System.Math.Max(rotatedP2.X, System.Math.Max(rotatedP3.X, rotatedP4.X)));
        float maxY = System.Math.Max(rotatedP1.Y, System.Math.Max(rotatedP2.Y, System.Math.Max(rotatedP3.Y, rotatedP4.Y)));
        return new System.Drawing.RectangleF(minX, minY, System.Math.Abs(maxX - minX), System.Math.Abs(maxY - minY));
    }

    /// <summary>
    /// Moves the point so the centre is the origin, applies the rotation matrix, then moves it
    /// back.
    /// </summary>
    private System.Drawing.PointF RotatePoint(System.Drawing.PointF p1, System.Drawing.PointF center, float angle)
    {
        // Both coordinates use the negated angle in the standard rotation formula.
        float x = (float)((p1.X - center.X) * System.Math.Cos((double)(-angle)) - (p1.Y - center.Y) * System.Math.Sin((double)(-angle))) + center.X;
        float y = (float)((p1.X - center.X) * System.Math.Sin((double)(-angle)) + (p1.Y - center.Y) * System.Math.Cos((double)(-angle))) + center.Y;
        return new System.Drawing.PointF(x, y);
    }

    /// <summary>
    /// LineBreakChars is checked first, so a character in both sets counts as LineBreaksAfter, and
    /// one in neither gives None.
    /// </summary>
    private WelriTec.LineBreaksPunctuation ClassifyPunctuation(char _char)
    {
        WelriTec.LineBreaksPunctuation result = WelriTec.LineBreaksPunctuation.None;
        if (LineBreakChars.Contains(_char))
        {
            result = WelriTec.LineBreaksPunctuation.LineBreaksAfter;
        }
        else if (KeepTogetherChars.Contains(_char))
        {
            result = WelriTec.LineBreaksPunctuation.LineBreaksBefore;
        }
        return result;
    }

    /// <summary>
    /// True for a character in either set, without the ranking ClassifyPunctuation applies.
    /// </summary>
    internal bool IsLineBreakChar(char ch_CurrentTextChar)
    {
        if (KeepTogetherChars.Contains(ch_CurrentTextChar))
        {
            return true;
        }
        return LineBreakChars.Contains(ch_CurrentTextChar);
    }

    /// <summary>
    /// Only LineBreakChars count here, so a KeepTogetherChars member alone gives false.
    /// </summary>
    internal bool IsBreakAfterChar(char ch_PreviousTextChar)
    {
        if (LineBreakChars.Contains(ch_PreviousTextChar))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts LineBreaksBefore characters in the run of classified punctuation that starts at
    /// startIndex, ending at the first character classified None.
    /// </summary>
    internal int FindLineBreakIndex(string text, int startIndex)
    {
        // A null string or a start at or past the end returns 0, the same value as a run with
        // none.
        if (text == null || text.Length <= startIndex)
            return 0;
        
        int count = 0;
        char[] charArray = text.ToCharArray();
        
        for (int k = startIndex; k < charArray.Length; k++)
        {
            WelriTec.LineBreaksPunctuation lineBreaksPunct = ClassifyPunctuation(charArray[k]);
            if (lineBreaksPunct == WelriTec.LineBreaksPunctuation.None)
            {
                break;
            }
            // LineBreaksAfter characters neither stop the scan nor add to it; for example, a
            // keep-together char, a line-break char, another keep-together char and then a letter
            // give 2.
            if (lineBreaksPunct == WelriTec.LineBreaksPunctuation.LineBreaksBefore)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// A RowFormat whose horizontal and vertical borders take their settings from another row
    /// format.
    /// </summary>
    internal class BorderPens : WelriTec.Formatting.RowFormat {
        public WelriTec.Formatting.Border VerticalBorder() {
            return Borders.Vertical;
        }

        public WelriTec.Formatting.Border HorizontalBorder() {
            return Borders.Horizontal;
        }

        /// <summary>
        /// Writes into this instance's existing Borders, so Borders.Horizontal and Borders.Vertical
        /// must already exist when this runs.
        /// </summary>
        public BorderPens(WelriTec.Formatting.RowFormat format) {
            CopyBorder(Borders.Horizontal, format.Borders.Horizontal);
            CopyBorder(Borders.Vertical, format.Borders.Vertical);
        }

        /// <summary>
        /// Only these six properties go from source to target, and anything else on the target
        /// keeps its value.
        /// </summary>
        private void CopyBorder(WelriTec.Formatting.Border target, WelriTec.Formatting.Border source) {
            target.BorderType = source.BorderType;
            target.Color = source.Color;
            target.LineWidth = source.LineWidth;
            target.Shadow = source.Shadow;
            target.Space = source.Space;
            target.HasNoneStyle = source.HasNoneStyle;
        }
    }
}
