internal partial class CellTokenMapper {
    /// <summary>
    /// Gets OperatorType by custom string.
    /// </summary>
    /// <param name="isCalculated">True to calculate the data.</param>
    /// <param name="value">Custom string.</param>
    /// <returns> <see cref="T:TokenKind3" />.</returns>
    internal static TokenKind3 ValidateInput(bool isCalculated, string value) {
        int key = 0;
        if (!isCalculated) {
            if (value != null) {
                if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                    return TokenKind3.Equal;
                }
                if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                    return TokenKind3.NotEqual;
                }
                if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                    return TokenKind3.Less;
                }
            }
        }
        else {
            if (value != null) {
                if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                    return TokenKind3.LessOrEqual;
                }
                if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                    return TokenKind3.Greater;
                }
                if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                    return TokenKind3.GreaterOrEqual;
                }
            }
        }
        throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    }
    /// <summary>
    /// Gets custom string by OperatorType.
    /// </summary>
    /// <param name="kind">The operator.</param>
    /// <returns>String.</returns>
    internal static string ToCodeString(AlignmentKind5 kind) {
        switch (kind) {
        case AlignmentKind5.Left:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        case AlignmentKind5.Center:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        case AlignmentKind5.Right:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        case AlignmentKind5.Fill:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        case AlignmentKind5.Justify:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        case AlignmentKind5.CenterAcrossSelection:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        case AlignmentKind5.Distributed:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        case AlignmentKind5.General:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        case AlignmentKind5.Top:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        case AlignmentKind5.Bottom:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        }
        throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
    }
    /// <summary>
    /// Gets OperatorType by customized string.
    /// </summary>
    /// <param name="code">The customized string.</param>
    /// <returns><see cref="T:AlignmentKind5"/> object.</returns>
    internal static AlignmentKind5 ParseCode(string code) {
        if (code == null) {
            throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        if (FunctionTable.azqi == null) {
            System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(12);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 0);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 1);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 2);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 3);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 4);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 5);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 6);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 7);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 8);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 9);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 10);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 11);
            FunctionTable.azqi = table;
        }
        int index;
        if (FunctionTable.azqi.TryGetValue(code, out index)) {
            switch (index) {
            case 0:
                return AlignmentKind5.Distributed;
            case 1:
                return AlignmentKind5.Right;
            case 2:
                return AlignmentKind5.Top;
            case 3:
                return AlignmentKind5.Bottom;
            case 4:
                return AlignmentKind5.General;
            case 5:
                return AlignmentKind5.Fill;
            case 6:
                return AlignmentKind5.Center;
            case 7:
                return AlignmentKind5.Left;
            case 8:
                return AlignmentKind5.CenterAcrossSelection;
            case 9:
                return AlignmentKind5.Justify;
            case 10:
                return AlignmentKind5.None;
            case 11:
                return AlignmentKind5.Middle;
            }
        }
        throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
    }
    /// <summary>
    /// Adds the font to the workbook's font list unless an equal one is already there.
    /// </summary>
    /// <param name="font">The font.</param>
    internal static int AppendToList(FontInfo2 font, Workbook2 book) {
        System.Collections.ArrayList fonts = book.fge();
        int i;
        for (i = 0; i < fonts.Count; i++) {
            FontInfo2 existing = (FontInfo2)fonts[i];
            if (existing.IsLayoutEqual(font)) {
                return existing.Index();
            }
        }
        if (fonts.Count <= 3) {
            font.Index(fonts.Count);
        }
        else {
            font.Index(fonts.Count + 1);
        }
        fonts.Add(font);
        return fonts.Count;
    }
#if MELLARIO_UNSETTLED_COLORLIST2 // called by no file; ColorList2 is held by no folder
    internal static int WriteItems(ColorList2 colors, Workbook2 book) {
        FontInfo2 font = new FontInfo2(book.Sheets(), null, false);
        colors.whd(font);
        return AppendToList(font, book);
    }
#endif
    /// <summary>
    /// Gets the customized string of a <see cref="T:ViewMode4"/> value.
    /// </summary>
    /// <param name="margin">The value.</param>
    /// <returns>Customized string.</returns>
    internal static string ToModeString(ViewMode4 margin) {
        switch (margin) {
        case ViewMode4.Value0:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        case ViewMode4.Value1:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        case ViewMode4.Value2:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        case ViewMode4.Value3:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        }
        throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
    }
    /// <summary>
    /// Gets CellType by a customized string.
    /// </summary>
    /// <param name="value">Customized string.</param>
    /// <returns><see cref="T:ViewMode4"/> object.</returns>
    internal static ViewMode4 ParseMode2(string value) {
        if (value == null) {
            throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
            return ViewMode4.Value0;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
            return ViewMode4.Value3;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
            return ViewMode4.Value2;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
            return ViewMode4.Value0;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
            return ViewMode4.Value1;
        }
        throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
    }
    /// <summary>
    /// Indicates if the calculation of the operator was successful.
    /// </summary>
    internal static bool IsSuccess(TokenKind3 kind) {
        return true;
    }
#if MELLARIO_SHEETMODEL_UNUSED // the chart-group list ContentList of the chart SheetModel (out; ContentList/ChartFormat out with it), reached by nothing built; no file calls it
    /// <summary>
    /// Indicates if an operator stack is completed.
    /// </summary>
    internal static bool AllSucceeded(Worksheet2 sheet) {
        ContentList items = sheet.Styles();
        int i;
        for (i = 0; i < items.Count; i++) {
            ChartFormat item = items[i];
            TokenKind3 kind = item.GetShapeType();
            if (!IsSuccess(kind)) {
                return false;
            }
        }
        return true;
    }
#endif
    /// <summary>
    /// Indicates if the string is a known token.
    /// </summary>
    internal static bool IsKnownToken(string token) {
        if (token != null) {
            if (FunctionTable.azqj == null) {
                System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(16);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 0);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 1);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 2);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 3);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 4);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 5);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 6);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 7);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 8);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 9);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 10);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 11);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 12);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 13);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 14);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 15);
                FunctionTable.azqj = table;
            }
            int index;
            if (FunctionTable.azqj.TryGetValue(token, out index)) {
                switch (index) {
                case 0:
                    return true;
                case 1:
                    return true;
                case 2:
                    return true;
                case 3:
                    return true;
                case 4:
                    return true;
                case 5:
                    return true;
                case 6:
                    return true;
                case 7:
                    return true;
                case 8:
                    return true;
                case 9:
                    return true;
                case 10:
                    return true;
                case 11:
                    return true;
                case 12:
                    return true;
                case 13:
                    return true;
                case 14:
                    return true;
                case 15:
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Indicates if the string is a known flag.
    /// </summary>
    internal static bool IsKnownFlag(string flag) {
        if (flag != null) {
            if (FunctionTable.azqk == null) {
                System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(16);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 0);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 1);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 2);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 3);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 4);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 5);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 6);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 7);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 8);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 9);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 10);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 11);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 12);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 13);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 14);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 15);
                FunctionTable.azqk = table;
            }
            int index;
            if (FunctionTable.azqk.TryGetValue(flag, out index)) {
                switch (index) {
                case 0:
                    return true;
                case 1:
                    return true;
                case 2:
                    return true;
                case 3:
                    return true;
                case 4:
                    return true;
                case 5:
                    return true;
                case 6:
                    return true;
                case 7:
                    return true;
                case 8:
                    return true;
                case 9:
                    return true;
                case 10:
                    return true;
                case 11:
                    return true;
                case 12:
                    return true;
                case 13:
                    return true;
                case 14:
                    return true;
                case 15:
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Gets CustomOperator by a <see cref="T:TokenKind3"/> object.
    /// </summary>
    /// <param name="kind">The operator.</param>
    /// <returns>Customized string.</returns>
    internal static string ToResultString(TokenKind3 kind) {
        switch (kind) {
        case TokenKind3.Between:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        case TokenKind3.Contains:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        case TokenKind3.NotContains:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        case TokenKind3.BeginsWith:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        case TokenKind3.EndsWith:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        }
        throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
    }
}
