/*
 * Applies one shape keyword and its string value to the reader's current shape and parse state.
 * The keyword is looked up in a shared table that is built on first use, and its index picks a
 * switch case. Most cases set a property of currentShape from the value, and some set or clear
 * reader flags. One case saves the outer body, paragraph, cell borders and skip flag on stacks
 * before moving output into the shape's text box. The origin flags tie cases together: an explicit
 * origin keyword seen earlier stops the later default keyword from overwriting it, and width and
 * height depend on Left and Top having been applied first.
 */
using LanvoDex;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Security;
using System.Windows.Forms;

internal partial class RtfReader : IDisposable
{
    /// <summary>
    /// A null keyword, or one that is not in the table, is ignored without error. Value is read
    /// only by the cases that need a number, so for the other cases it may be anything.
    /// </summary>
    private void ApplyShapeSetting(string context, string keyword, string value)
    {
        string str = keyword;
        if (str == null)
        {
            return;
        }
        // The table is static and filled once, on the first call, with 26 keywords mapped to case
        // indexes 0 through 25; the capacity 0x1a equals that count. Later calls reuse it.
        if (KeywordTables.TokenTable167 == null)
        {
            KeywordTables.TokenTable167 = new Dictionary<string, int>(0x1a) { 
                { 
                    "aLigne-de-démarcation\x0001",
                    0
                },
                { 
                    "Accentuation1",
                    1
                },
                { 
                    "Accentuation1\x0003",
                    2
                },
                { 
                    "Accentuation2",
                    3
                },
                { 
                    "Accentuation2\x0003",
                    4
                },
                { 
                    "Accentuation3",
                    5
                },
                { 
                    "Accentuation3\x0003",
                    6
                },
                { 
                    "Accentuation4",
                    7
                },
                { 
                    "Accentuation4\x0003",
                    8
                },
                { 
                    "Accentuation5",
                    9
                },
                { 
                    "Accentuation5\x0003",
                    10
                },
                { 
                    "Accentuation6",
                    11
                },
                { 
                    "Accentuation6\x0003",
                    12
                },
                { 
                    "Adresseexpéditeur--1\x000f",
                    13
                },
                { 
                    "Adresseexpéditeur--2\x000f",
                    14
                },
                { 
                    "Appelnotedebasdepage\x0003",
                    15
                },
                { 
                    "Corpsdetexte\x0016",
                    0x10
                },
                { 
                    "Corpsdetexte2\x000b",
                    0x11
                },
                { 
                    "Corpsdetexte3\x0001",
                    0x12
                },
                { 
                    "Corpsdetexte-1èreligne\x000b",
                    0x13
                },
                { 
                    "Corpsdetexte-1èreligne\x0018",
                    20
                },
                { 
                    "Corpsdetexte-Retraitcomplet\x0012",
                    0x15
                },
                { 
                    "Corpsdetexte-Retraitdecompte\x000f",
                    0x16
                },
                { 
                    "Corpsdetexte-Retraitnormal\x000f",
                    0x17
                },
                { 
                    "Emphase\x0002",
                    0x18
                },
                { 
                    "Entête\x0017",
                    0x19
                }
            };
        }
        int num2;
        // The dictionary uses the default string comparer, so lookup is exact and case-sensitive.
        // An unmatched keyword leaves all state unchanged.
        if (!KeywordTables.TokenTable167.TryGetValue(str, out num2))
        {
            return;
        }
        switch (num2)
        {
            case 0:
                this.hasNestedGroup = true;
                return;

            case 1:
                this.isNoteRef = true;
                // Output is redirected into the current shape's text box. The outer body, the
                // paragraph, the result of CloneStyleMap on cellBorders and the isSkipping flag
                // are each pushed and then reset, so text read next lands in the box body with no
                // current paragraph and is not skipped. Whatever leaves the text box has to pop
                // these four stacks to get the outer state back.
                this.currentTextBox = this.currentShape.InternerTextbox;
                this.bodyStack.Push(this.currentBody);
                this.currentBody = this.currentTextBox.Body;
                this.paragraphStack.Push(this.currentParagraph);
                // The push comes before Clear, so the saved value is taken while the outer borders
                // are still present.
                this.cellBordersStack.Push(CloneStyleMap(this.cellBorders));
                this.cellBorders.Clear();
                this.currentParagraph = null;
                this.boolStack2.Push(this.isSkipping);
                this.isSkipping = false;
                return;

            case 2:
                this.isFloating = true;
                return;

            case 3:
                // Convert.ToInt32 turns a null value into 0 and throws on non-numeric text. Only 1
                // to 5 change the style; any other number leaves it as it was.
                switch (System.Convert.ToInt32(value))
                {
                    case 1:
                        this.currentShape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.TopAndBottom;
                        return;

                    case 2:
                        this.currentShape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Square;
                        return;

                    case 3:
                        this.currentShape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
                        return;

                    case 4:
                        this.currentShape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Tight;
                        return;

                    case 5:
                        this.currentShape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Through;
                        return;
                }
                return;

            case 4:
                // Only 0 to 3 are mapped; any other number keeps the current wrapping type.
                switch (System.Convert.ToInt32(value))
                {
                    case 0:
                        this.currentShape.TextWrappingType = WelriTec.Documents.TextWrappingType.Both;
                        return;

                    case 1:
                        this.currentShape.TextWrappingType = WelriTec.Documents.TextWrappingType.Left;
                        return;

                    case 2:
                        this.currentShape.TextWrappingType = WelriTec.Documents.TextWrappingType.Right;
                        return;

                    case 3:
                        this.currentShape.TextWrappingType = WelriTec.Documents.TextWrappingType.Largest;
                        return;
                }
                return;

            case 5:
                // Clearing both flags lets the default keywords in cases 10 and 14 apply Page
                // again for this shape.
                this.verticalOriginSet = false;
                this.horizontalOriginSet = false;
                return;

            case 6:
                // Unlike the Convert.ToInt32 cases, int.Parse throws on a null value. Any nonzero
                // number sets the flag and zero clears it.
                this.currentShape.IsHeaderAutoShape = int.Parse(value) != 0;
                return;

            case 7:
                this.currentShape.VerticalOrigin = WelriTec.Documents.VerticalOrigin.Paragraph;
                this.verticalOriginSet = true;
                return;

            case 8:
                this.currentShape.VerticalOrigin = WelriTec.Documents.VerticalOrigin.Margin;
                this.verticalOriginSet = true;
                return;

            case 9:
                this.currentShape.VerticalOrigin = WelriTec.Documents.VerticalOrigin.Page;
                this.verticalOriginSet = true;
                return;

            case 10:
                // This is the default vertical origin: Page is applied only if no explicit origin
                // came before. For example, after case 8 sets Margin and the flag, this case
                // leaves Margin in place.
                if (!this.verticalOriginSet)
                {
                    this.currentShape.VerticalOrigin = WelriTec.Documents.VerticalOrigin.Page;
                }
                return;

            case 11:
                this.currentShape.HorizontalOrigin = WelriTec.Documents.HorizontalOrigin.Page;
                this.horizontalOriginSet = true;
                return;

            case 12:
                this.currentShape.HorizontalOrigin = WelriTec.Documents.HorizontalOrigin.Margin;
                this.horizontalOriginSet = true;
                return;

            case 13:
                this.currentShape.HorizontalOrigin = WelriTec.Documents.HorizontalOrigin.Column;
                this.horizontalOriginSet = true;
                return;

            case 14:
                // The same rule holds for the horizontal origin: an earlier Page, Margin or Column
                // choice is kept.
                if (!this.horizontalOriginSet)
                {
                    this.currentShape.HorizontalOrigin = WelriTec.Documents.HorizontalOrigin.Page;
                }
                return;

            case 15:
                ((WelriTec.Fields.Shape.ShapeBase) this.currentShape).Left = TwipsToPoints(value);
                return;

            case 0x10:
                this.currentShape.Top = TwipsToPoints(value);
                return;

            case 0x11:
                // The value is a right edge, not a width. If TwipsToPoints gives 100 and Left is
                // 30, Width becomes 70. Left must already be set, or the result uses whatever Left
                // holds.
                this.currentShape.Width = TwipsToPoints(value) - this.currentShape.Left;
                return;

            case 0x12:
                // Height is derived the same way, from a bottom edge minus Top, so Top must be
                // applied first.
                this.currentShape.Height = TwipsToPoints(value) - this.currentShape.Top;
                return;

            case 0x13:
                // BehindText is only touched when the style is already InFrontOfText, so this
                // keyword relies on case 3 having run earlier with value 3. A value of 1 puts the
                // shape behind text, and any other number puts it in front.
                if (this.currentShape.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
                {
                    return;
                }
                if (System.Convert.ToInt32(value) != 1)
                {
                    this.currentShape.BehindText = false;
                    return;
                }
                this.currentShape.BehindText = true;
                return;

            case 20:
                this.currentShape.VerticalAlignment = WelriTec.ShapeVerticalAlignment.Top;
                return;

            case 0x15:
                this.currentShape.VerticalAlignment = WelriTec.ShapeVerticalAlignment.Center;
                return;

            case 0x16:
                this.currentShape.VerticalAlignment = WelriTec.ShapeVerticalAlignment.Bottom;
                return;

            case 0x17:
                this.isInShape = true;
                return;

            case 0x18:
                // The header-row flag is raised while the in-shape flag is dropped; case 0x19
                // later clears both.
                this.isHeaderRow = true;
                this.isInShape = false;
                return;

            case 0x19:
                // Pop throws InvalidOperationException on an empty commentStack, so at least one
                // entry must be present. The top entry is replaced by a fresh GUID, and the row,
                // shape, list-override and field-result state are reset together.
                this.commentStack.Pop();
                this.commentStack.Push(WelriTec.BookmarkStart.GenerateGUID());
                this.isHeaderRow = false;
                this.isInShape = false;
                this.listOverrideText = string.Empty;
                this.fieldResultText = string.Empty;
                return;
        }
    }
}
