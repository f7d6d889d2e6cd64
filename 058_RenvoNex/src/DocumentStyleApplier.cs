/*
 * Turns the end of RTF groups and paragraph or cell breaks into document nodes. ParseRtfBody runs
 * as a group closes: it acts on the group's result type (font table, field, picture, bookmark,
 * paragraph numbering) and then closes the group in Properties. Hyperlink and symbol nodes stay
 * open on the node stack. The Field case, ProcessContent and ProcessItems later close them by
 * peeking at the top of the stack. The Dirty flag defers ApplyProperties until content needs the
 * current formatting, and ProcessContent and ProcessItems set it again after closing nodes.
 */
using System;
using RenvoNex.Implementation.IO.Common;
using RenvoNex.Implementation.IO.Rtf;
using RenvoNex.Implementation.IO.Plain;

internal partial class DocumentStyleApplier : RtfParserBase , System.IDisposable
{
        /// <summary>
        /// Handles one closing group, chosen by Properties.ResultType. Most cases act only when
        /// GetResultType() reports a different type, so work such as naming a font or opening a
        /// node is not repeated for nested groups of the same type. Every path ends with
        /// Properties.CloseGroup(), either at the shared tail or in the early return of the
        /// FieldInstruction case.
        /// </summary>
        private void ParseRtfBody ()
        {
            // These locals only receive values in the ParaNumbering/ParaNumText case of this same
            // call. They carry numbering properties across CloseGroup so they can be written back
            // once the numbering group has closed.
            short listId = -1;
            byte listLevel = 0;
            byte outline = 0;
            int colorIndex = 0;
            short kerning = 0;
            short fontSize = 0;
            RtfResultType result;
            RtfResultType resultType = this.Properties.ResultType;
            switch (resultType)
            {
                case RtfResultType.FontTable:
                    // When the font table group closes, the buffered text becomes the name of the
                    // entry indexed by FontSize. The buffer is then reset so the next entry's name
                    // does not run into it. A negative FontSize skips both steps.
                    if (this.Properties.GetResultType() != RtfResultType.FontTable)
                    {
                        if (this.Properties.FontSize >= 0)
                        {
                            this.FontEntries[this.Properties.FontSize].Name = RtfHelper.ReadString(this.TextBuffer);
                            this.TextBuffer.Reset();
                        }
                    }
                    else if (this.Properties.FontSize >= 0)
                    {
                        this.Properties.SetFontSize(this.Properties.FontSize);
                    }
                    break;
                case RtfResultType.RealFontName:
                    if (this.Properties.GetResultType() != RtfResultType.RealFontName && this.Properties.GetFontSize() >= 0)
                    {
                        this.buffer.Reset();
                    }
                    break;
                case RtfResultType.AltFontName:
                    if (this.Properties.GetResultType() != RtfResultType.AltFontName && this.Properties.GetFontSize() >= 0)
                    {
                        this.buffer.Reset();
                    }
                    break;
                case RtfResultType.Field:
                    // When the field ends, IsClosed is cleared so a later picture group can open
                    // its own image again. Any hyperlink or symbol opened by the field's
                    // instruction is closed. Hyperlink is checked first because it may sit above a
                    // symbol on the stack.
                    if (this.Properties.GetResultType() != RtfResultType.Field)
                    {
                        this.IsClosed = false;
                        if (this.PeekNode().GetContainerType() == MetaContainerType.HyperLink)
                        {
                            this.CloseNode();
                        }
                        if (this.PeekNode().GetContainerType() == MetaContainerType.Symbol)
                        {
                            this.CloseNode();
                        }
                    }
                    break;
                case RtfResultType.FieldInstruction:
                    // Instruction text is only read inside a field. It is tried as a hyperlink,
                    // then an include-picture, then a symbol, and the first parser that succeeds
                    // decides the node.
                    if (this.Properties.GetResultType() != RtfResultType.Field)
                    {
                        break;
                    }
                    CharSpan target;
                    bool isLocal;
                    if (!RtfHelper.TryParseHyperlink(ref this.TextBuffer, out isLocal, out target))
                    {
                        TextMapping textMapping;
                        char symbol;
                        short symbolCode;
                        if (RtfHelper.TryParseIncludePicture(ref this.TextBuffer, out target))
                        {
                            // Pending formatting is applied before the image node is opened, so
                            // the formatting lands ahead of it.
                            if (this.Dirty)
                            {
                                this.ApplyProperties();
                            }
                            target.Trim();
                            this.OpenNode(MetaContainerType.Image, true);
                            this.GetCurrentNode().SetProperty(PropertyPrecedence.Application, 49, target);
                            this.IsNumbered = false;
                            // IsClosed marks that this field already produced an image, so the
                            // Picture case below does not open a second image for the field's
                            // picture group.
                            this.IsClosed = true;
                            this.TextBuffer.Reset();
                            break;
                        }
                        else if (RtfHelper.TryParseSymbol(ref this.TextBuffer, out textMapping, out symbol, out symbolCode))
                        {
                            this.OpenNode(MetaContainerType.Symbol, false);
                            // The symbol node stays open. It is closed later by the Field case,
                            // ProcessContent or ProcessItems. Property 22 gets an empty string for
                            // a mapping that GetMappingName does not list.
                            this.GetCurrentNode().SetProperty(PropertyPrecedence.Application, 50, new string(symbol, 1));
                            this.GetCurrentNode().SetProperty(PropertyPrecedence.Application, 22, this.GetMappingName(textMapping));
                            this.IsNumbered = false;
                            this.TextBuffer.Reset();
                            break;
                        }
                        // No parser matched, so the instruction text is dropped. The group is
                        // closed here with the same numbering restore as the tail, and the method
                        // returns so that CloseGroup is not called a second time.
                        this.TextBuffer.Reset();
                        result = this.Properties.ResultType;
                        this.Properties.CloseGroup();
                        if (result == RtfResultType.ParaNumbering && this.Properties.ResultType != RtfResultType.ParaNumbering)
                        {
                            this.Properties.SetListId(listId);
                            this.Properties.SetListLevel(listLevel);
                            this.Properties.SetOutline(outline);
                            this.Properties.ColorIndex = colorIndex;
                            this.Properties.Kerning = kerning;
                            this.Properties.FontSize = fontSize;
                        }
                        return;
                    }
                    // If formatting is pending it is applied; otherwise a hyperlink or symbol
                    // still open from an earlier field is closed, so that hyperlinks do not nest.
                    if (this.Dirty)
                    {
                        this.ApplyProperties();
                    }
                    else
                    {
                        if (this.PeekNode().GetContainerType() == MetaContainerType.HyperLink)
                        {
                            this.CloseNode();
                        }
                        if (this.PeekNode().GetContainerType() == MetaContainerType.Symbol)
                        {
                            this.CloseNode();
                        }
                    }
                    target.Trim();
                    this.OpenNode(MetaContainerType.HyperLink, false);
                    this.GetCurrentNode().SetProperty(PropertyPrecedence.Application, 46, target);
                    this.IsNumbered = false;
                    this.TextBuffer.Reset();
                    break;
                case RtfResultType.ParaNumbering:
                case RtfResultType.ParaNumText:
                    // Captures the numbering-related values before the group closes. The tail
                    // restores them only when the closing type was ParaNumbering and the enclosing
                    // group's type is not.
                    listId = this.Properties.LineSpacing;
                    listLevel = this.Properties.GetListLevel();
                    outline = this.Properties.GetOutline();
                    colorIndex = this.Properties.ColorIndex;
                    kerning = this.Properties.Kerning;
                    fontSize = this.Properties.FontSize;
                    break;
                case RtfResultType.Picture:
                    if (this.Properties.GetResultType() != RtfResultType.Picture)
                    {
                        // A picture outside an include-picture field opens a placeholder image
                        // node. Inside such a field, IsClosed is true and the field's image is
                        // reused.
                        if (!this.IsClosed)
                        {
                            if (this.Dirty)
                            {
                                this.ApplyProperties();
                            }
                            this.OpenNode(MetaContainerType.Image, true);
                            this.GetCurrentNode().SetProperty(PropertyPrecedence.Application, 49, "rtfimage://");
                            this.IsNumbered = false;
                        }
                        // The two sizes are attached as twip lengths only when they are nonzero,
                        // so a zero value leaves the image without that property.
                        if (this.GetCurrentNode().GetContainerType() == MetaContainerType.Image)
                        {
                            if (this.fieldResultLevel != 0)
                            {
                                this.GetCurrentNode().SetProperty(PropertyPrecedence.Application, 36, new PropertyValue(LengthUnits.Twip, this.fieldResultLevel));
                            }
                            if (this.elementCount != 0)
                            {
                                this.GetCurrentNode().SetProperty(PropertyPrecedence.Application, 37, new PropertyValue(LengthUnits.Twip, this.elementCount));
                            }
                        }
                    }
                    // Both values go back to 100 each time a Picture group closes, whether or not
                    // an image was opened.
                    this.bufferSize = 100;
                    this.defaultY = 100;
                    break;
                case RtfResultType.BookmarkName:
                    if (this.Properties.GetResultType() != RtfResultType.BookmarkName)
                    {
                        // A bookmark becomes a hyperlink node that holds only the name in property
                        // 48 and is closed at once, so it wraps no content. A name that is empty
                        // after trimming produces no node, but the buffer is still reset.
                        CharSpan name = this.TextBuffer.Span();
                        name.Trim();
                        if (name.GetLength() != 0)
                        {
                            this.OpenNode(MetaContainerType.HyperLink, false);
                            this.GetCurrentNode().SetProperty(PropertyPrecedence.Application, 48, name);
                            this.CloseNode();
                            this.IsNumbered = false;
                        }
                        this.TextBuffer.Reset();
                    }
                    break;
                default:
                    break;
            }
            // The group is closed after the switch. If a ParaNumbering group was left, the
            // captured values are written back, so the numbering group's closing does not undo
            // them.
            result = this.Properties.ResultType;
            this.Properties.CloseGroup();
            if (result == RtfResultType.ParaNumbering && this.Properties.ResultType != RtfResultType.ParaNumbering)
            {
                this.Properties.SetListId(listId);
                this.Properties.SetListLevel(listLevel);
                this.Properties.SetOutline(outline);
                this.Properties.ColorIndex = colorIndex;
                this.Properties.Kerning = kerning;
                this.Properties.FontSize = fontSize;
            }
        }

        /// <summary>
        /// Converts a TextMapping to the name stored on symbol nodes. Any value not listed returns
        /// string.Empty.
        /// </summary>
        public string GetMappingName (TextMapping mapping)
        {
            var value = string.Empty;
            switch (mapping)
            {
                case TextMapping.Unicode:
                    value = "Unicode";
                    break;
                case TextMapping.Symbol:
                    value = "Symbol";
                    break;
                case TextMapping.Wingdings:
                    value = "Wingdings";
                    break;
                case TextMapping.OtherSymbol:
                    value = "OtherSymbol";
                    break;
            }
            return value;
        }

        /// <summary>
        /// Ends a paragraph, or with closeCell set, a table cell. The threshold is CellCount &gt;
        /// (closeCell ? 1 : 0). For example, closeCell=true with CellCount=1 does nothing, while
        /// closeCell=false with CellCount=0 emits a plain break.
        /// </summary>
        private void ProcessContent(bool closeCell)
        {
            if (this.Dirty)
            {
                this.ApplyProperties();
            }
            if (this.CellCount > (closeCell ? 1 : 0))
            {
                // Closing a cell, or the only cell level, finishes the cell. A Flags value of -1
                // closes open inline nodes and the block, innermost first; any other value uses
                // CloseCellContent. Deeper levels write through DispatchWrite(1) instead.
                if (closeCell || this.CellCount == 1)
                {
                    if (this.CurrentCell.Flags == -1)
                    {
                        if (this.PeekNode().GetContainerType() == MetaContainerType.HyperLink)
                        {
                            this.CloseNode();
                        }
                        if (this.PeekNode().GetContainerType() == MetaContainerType.Symbol)
                        {
                            this.CloseNode();
                        }
                        if (this.PeekNode().GetContainerType() == MetaContainerType.Block)
                        {
                            this.CloseNode();
                        }
                    }
                    else
                    {
                        this.CloseCellContent();
                    }
                }
                else
                {
                    this.DispatchWrite(1);
                }
                // After content is closed, the stack top decides the next step. A Table on top
                // ends the current cell, and a TableRow on top advances the cell count.
                if (this.PeekNode().GetContainerType() == MetaContainerType.Table)
                {
                    this.EndCurrentCell();
                }
                if (this.PeekNode().GetContainerType() == MetaContainerType.TableRow)
                {
                    this.IncrementCellCount();
                }
                this.EndParagraph();
                // Dirty is set so that the next content re-applies the current formatting to the
                // new paragraph.
                this.Dirty = true;
            }
            else if (!closeCell)
            {
                this.EmitBreak(1);
                this.IsNumbered = false;
            }
        }

        /// <summary>
        /// Closes whatever is open down to and including a list item: hyperlink, symbol, block,
        /// then list item. Each check looks only at the stack top, so this order must match the
        /// nesting order, or an outer node stays open.
        /// </summary>
        private void ProcessItems ()
        {
            if (this.Dirty)
            {
                this.ApplyProperties();
            }
            if (this.PeekNode().GetContainerType() == MetaContainerType.HyperLink)
            {
                this.CloseNode();
            }
            if (this.PeekNode().GetContainerType() == MetaContainerType.Symbol)
            {
                this.CloseNode();
            }
            if (this.PeekNode().GetContainerType() == MetaContainerType.Block)
            {
                this.CloseNode();
            }
            if (this.PeekNode().GetContainerType() == MetaContainerType.ListItem)
            {
                this.CloseNode();
            }
            // Dirty is set so that the formatting is applied again before the next content is
            // written.
            this.Dirty = true;
        }
}
