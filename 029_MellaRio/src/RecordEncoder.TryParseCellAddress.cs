/*
 * Parses an A1-style cell reference into zero-based row and column indexes, case-insensitively and
 * skipping any '$' marks. Letters come first and digits must end the string. A bare row or bare
 * column is accepted only when allowPartial is set. The four ref flags are only ever set to true
 * here, so their prior values otherwise remain.
 */
using System;

internal partial class RecordEncoder
{
    #region 方法
        #region 单元格引用
            /// <summary>
            /// 分析单元格引用（如 A1、$B$2）。
            /// </summary>
            /// <param name="s">字符串</param>
            /// <param name="row">行（从 0 开始，未找到时为 -1）</param>
            /// <param name="col">列（从 0 开始，未找到时为 -1）</param>
            /// <param name="allowPartial">是否允许只有行或只有列的引用</param>
            /// <param name="fAbsRow">是否绝对引用行</param>
            /// <param name="fAbsCol">是否绝对引用列</param>
            /// <param name="fNoCol">引用中是否缺少列</param>
            /// <param name="fNoRow">引用中是否缺少行</param>
            internal static bool TryParseCellAddress(string s, out int row, out int col, bool allowPartial, ref bool fAbsRow, ref bool fAbsCol, ref bool fNoCol, ref bool fNoRow) {

            // Both stay -1 for whichever part the string lacks, and also on empty input.
            row = -1;
            col = -1;

            if (s.Length == 0)
                return false;

            char[] chars = s.ToUpper().ToCharArray();
            int pos = 0;

            while (pos < chars.Length)
            {
                char ch = chars[pos];

                if (ch == '$')
                {
                    pos++;
                    continue;
                }

                //parse the row reference
                if (ch >= '1' && ch <= '9')
                {
                    // Digits with no letters before them form a row-only reference such as "5".
                    if (col == -1)
                    {
                        if (!allowPartial)
                            return false;
                        fNoCol = true;
                    }

                    // if prepending with a $ assume absolute reference
                    if (pos != 0 && chars[pos - 1] == '$')
                        fAbsRow = true;

                    // A row must start with 1-9, so "A0" and "A01" fail. Later digits may be 0,
                    // e.g. "A10" gives 1, then 10.
                    row = chars[pos] - '0';
                    pos++;
                    // The digits run to the end of the string, so any letter after them, as in
                    // "1A", fails.
                    while (pos < chars.Length)
                    {
                        if (!char.IsDigit(chars[pos]))
                            return false;
                        row = row * 10 + chars[pos] - '0';
                        pos++;
                    }

                    // "A10" yields row 9. The limit 1048575 is row 1048576 made zero-based.
                    row = row - 1;
                    if (row > 1048575)
                        return false;
                    continue;
                }

                //parse the column reference
                if (ch >= 'A' && ch <= 'Z')
                {
                    if (col != -1)
                        return false;

                    int end = pos + 1;
                    while (end < chars.Length && char.IsLetter(chars[end]))
                        end++;

                    // Letters reaching the end of the string form a column-only reference such as
                    // "AB".
                    if (end == chars.Length)
                    {
                        if (!allowPartial)
                            return false;
                        fNoRow = true;
                    }

                    if (end - pos > 3)
                        return false;

                    // if prepending with a $ assume absolute reference
                    if (pos != 0 && chars[pos - 1] == '$')
                        fAbsCol = true;

                    col = 0;
                    while (pos < end)
                    {
                        // Base-26 with A=1, e.g. "XFD" gives 24*676+6*26+4 = 16384, so 16383 after
                        // the decrement, the largest allowed.
                        col = col * 26 + chars[pos] - 'A' + 1;
                        pos++;
                    }

                    col = col - 1;
                    if (col > 16383)
                        return false;
                    continue;
                }

                // Any other character, such as a space or '0' before a row, rejects the whole
                // string.
                return false;
            }

            return true;
            }
        #endregion
    #endregion
}
