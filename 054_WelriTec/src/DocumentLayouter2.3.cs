/*
 * Works out the rectangle that a line of text may use beside a floating object during layout, and
 * finds the section that a layout box belongs to. FindSectionOf looks at the first child of a box
 * that sits in a document, either directly or through a LayoutContainer. It returns that child's
 * section and writes the matched item out through ref. Two wrappers fill in defaults and call
 * ComputeFloatingBoundsCore, which picks a rectangle by the frame's wrapping style and wrapping
 * type; an empty rectangle means no text fits beside the frame. The Both branch can call back into
 * ComputeFloatingBounds to handle a second frame found right of the first.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal class DocumentLayouter2 : TableLayoutBase {
    /// <summary>
    /// Only the first child is examined. A box with no children, or one that matches neither
    /// container shape, gives null and leaves item unchanged; item is written only when a section
    /// is returned.
    /// </summary>
    private global::WelriTec.Section FindSectionOf(LayoutBox3 box, ref LayoutItem item) {
        if (box.Container() is global::WelriTec.Document) {
            if (box.Children().Count > 0) {
                if (box.Children()[0].Container() is global::WelriTec.Section) {
                    item = box.Children()[0].Container(); return box.Children()[0].Container() as global::WelriTec.Section;
                }
            }
        }
        if (box.Container() is LayoutContainer) {
            if ((box.Container() as LayoutContainer).oyz() is global::WelriTec.Document) {
                if (box.Children().Count > 0) {
                    // When the child's container is a LayoutContainer wrapping the section, item
                    // receives the wrapper while the returned value is the unwrapped section.
                    if (box.Children()[0].Container() is LayoutContainer && (box.Children()[0].Container() as LayoutContainer).oyz() is global::WelriTec.Section) {
                        item = box.Children()[0].Container(); return (box.Children()[0].Container() as LayoutContainer).oyz() as global::WelriTec.Section;
                    }
                    if (box.Children()[0].Container() is global::WelriTec.Section) {
                        item = box.Children()[0].Container(); return box.Children()[0].Container() as global::WelriTec.Section;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Passes top as 0, so the page-bottom check in the core compares only height against the
    /// usable page height.
    /// </summary>
    private global::System.Drawing.RectangleF ComputeFloatingBounds(WrapInfo wrap, global::System.Drawing.RectangleF area, global::System.Drawing.RectangleF clientBounds, global::WelriTec.Documents.Paragraph paragraph, bool shiftBelowFrame, float height) {
        return ComputeFloatingBoundsCore(wrap, area, clientBounds, paragraph, shiftBelowFrame, height, 0.0f);
    }

    /// <summary>
    /// With a null paragraph, spacing and both indents are zero, and shiftBelowFrame is false, so
    /// neither shift-up branch can be taken.
    /// </summary>
    private global::System.Drawing.RectangleF ComputeFloatingBoundsSimple(WrapInfo wrap, global::System.Drawing.RectangleF area, global::System.Drawing.RectangleF clientBounds, float height) {
        return ComputeFloatingBounds(wrap, area, clientBounds, null, false, 0f);
    }

    /// <summary>
    /// result starts as the whole area, and each branch replaces its location or size. A default
    /// (empty) rectangle tells the caller that no text may be placed beside the frame.
    /// </summary>
    private global::System.Drawing.RectangleF ComputeFloatingBoundsCore(WrapInfo wrap, global::System.Drawing.RectangleF area, global::System.Drawing.RectangleF clientBounds, global::WelriTec.Documents.Paragraph paragraph, bool shiftBelowFrame, float height, float top) {
        float spacing;
        if (paragraph == null) {
            spacing = 0.0f;
        } else {
            spacing = (((LayoutItem)paragraph).__n6b86b273ff34fce19d6b804e() as LayoutBox).ioo();
        }
        // A negative spacing is clamped to zero, so the gap added after a frame's right edge never
        // pulls text back over the frame.
        spacing = spacing > 0.0f ? spacing : 0.0f;

        global::System.Drawing.PointF location = area.Location;
        global::System.Drawing.RectangleF result = area;
        global::System.Drawing.RectangleF frame = wrap.sgz();
        global::WelriTec.Documents.TextWrappingStyle style = wrap.shb().sgk();

        // An empty frame, or a style whose text does not flow around the object, gives an empty
        // result.
        if (frame.IsEmpty
            || style == global::WelriTec.Documents.TextWrappingStyle.Behind
            || style == global::WelriTec.Documents.TextWrappingStyle.Inline
            || style == global::WelriTec.Documents.TextWrappingStyle.InFrontOfText) {
            result = default(global::System.Drawing.RectangleF);
        } else if (style == global::WelriTec.Documents.TextWrappingStyle.TopAndBottom) {
            // Text moves below the frame. The height shrinks by the frame height plus qej(); for
            // example, an area 500 high and a frame 100 high with qej() of 10 leave 390.
            location.Y = (float)csl().__n535fa30d7e25dd8a49f15367().qeg() + frame.Bottom;
            // If csm().xne().X lies right of the area start, the line starts there and the width
            // is what remains of the client bounds. For example, client X 72 and width 468 with
            // xne X 100 give a width of 440.
            if (csm().xne().X > location.X) {
                location.X = csm().xne().X;
                result.Width = clientBounds.Width - (csm().xne().X - clientBounds.X);
            }
            result = new global::System.Drawing.RectangleF(location, new global::System.Drawing.SizeF(result.Width, result.Height - frame.Height - (float)csl().__n535fa30d7e25dd8a49f15367().qej()));
        } else {
            // By default, left and right are the page margins. Inside a cell they become the
            // paragraph-indented edges, the right edge being measured from clientBounds.Right.
            bool isInCell = paragraph != null && paragraph.IsInCell;
            float left = csn().nrt().sde().Margins.Left;
            float indentedLeft = left + (paragraph != null ? paragraph.Format.LeftIndent : 0f);
            float right = csn().nrt().sde().PageSize.Width - csn().nrt().sde().Margins.Right;
            float indentedRight = clientBounds.Right - (paragraph != null ? paragraph.Format.RightIndent : 0f);
            if (isInCell) {
                right = indentedRight;
                left = indentedLeft;
            }

            // A line that would cross the bottom margin gets no bounds. For example, page height
            // 792, bottom margin 72, top 700 and height 30 give 730 > 720, so the result is empty.
            if (top + height > csn().nrt().sde().PageSize.Height - csn().nrt().sde().Margins.Bottom) {
                return default(global::System.Drawing.RectangleF);
            }

            switch (wrap.shb().sgm()) {
                case global::WelriTec.Documents.TextWrappingType.Both: {
                    // The frame starts at or before the left edge and does not reach the right
                    // edge, so text resumes after the frame plus spacing. For example, frame.Right
                    // 200, result.Left 72, client width 468 and spacing 6 give X 206 and width
                    // 334; a width of zero or less gives an empty result.
                    if (frame.X <= left && location.X <= csm().xne().X && FloatComparer.aayf(frame.Right, right, 1f) <= 0) {
                        location.X = frame.Right + spacing;
                        float covered = frame.Right - result.Left;
                        result.Width = clientBounds.Width - covered - spacing;
                        if (result.Width > 0f) {
                            result = new global::System.Drawing.RectangleF(location, new global::System.Drawing.SizeF(result.Width, result.Height));
                        } else {
                            result = default(global::System.Drawing.RectangleF);
                        }
                    } else if (frame.Right >= right && (location.X > frame.X || (location.X <= left && frame.X <= left))) {
                        // When the frame spans the usable width, or a table fills the right side,
                        // the line drops to the frame bottom. For example, area Y 100 and height
                        // 600 with frame bottom 250 give Y 250 and height 450.
                        if ((frame.X <= left && (location.X <= frame.X || frame.Right >= right))
                            || (location.X > frame.X && frame.Right >= right && wrap.shc() is global::WelriTec.Table)) {
                            location.Y = frame.Bottom;
                            float remainingHeight = result.Height - (frame.Bottom - result.Y);
                            result = new global::System.Drawing.RectangleF(location, new global::System.Drawing.SizeF(result.Width, remainingHeight));
                        } else if (shiftBelowFrame && !isInCell && frame.Right >= right && frame.X > left) {
                            location.Y = Math.Min(top, clientBounds.Y + 12f);
                            location.X = indentedLeft;
                            float newWidth = result.Width + (result.X - indentedLeft);
                            float newHeight = result.Height + (result.Y - location.Y);
                            result = new global::System.Drawing.RectangleF(location, new global::System.Drawing.SizeF(newWidth, newHeight));
                        } else {
                            // Otherwise the line starts at the frame's right edge and its width
                            // shrinks by the part the frame covers.
                            result.Width = result.Width - (frame.Right - location.X);
                            location.X = frame.Right;
                            result = new global::System.Drawing.RectangleF(location, new global::System.Drawing.SizeF(result.Width, result.Height));
                        }
                        // For Through and Tight frames where shm() holds, the frame bottom is
                        // passed to crz.MaxExtent.
                        if (wrap.shm() && (style == global::WelriTec.Documents.TextWrappingStyle.Through || style == global::WelriTec.Documents.TextWrappingStyle.Tight)) {
                            crz.MaxExtent(frame.Bottom);
                        }
                    } else if (shiftBelowFrame && !isInCell && frame.Right > right && wrap.shc() is global::WelriTec.Fields.TextBox) {
                        location.Y = Math.Min(top, location.Y + 12f);
                        location.X = indentedLeft;
                        float newWidth = result.Width + (result.X - indentedLeft);
                        float newHeight = result.Height + (result.Y - location.Y);
                        result = new global::System.Drawing.RectangleF(location, new global::System.Drawing.SizeF(newWidth, newHeight));
                    } else if (location.X > frame.X && location.X < frame.Right && frame.Right < right && !IsSingleMarkBefore()) {
                        location.X = frame.Right + spacing;
                        result.Width = indentedRight - frame.Right - spacing;
                        result = new global::System.Drawing.RectangleF(location, result.Size);
                    } else if (wrap.shl() && wrap.shc() is global::WelriTec.Documents.Paragraph) {
                        global::WelriTec.Documents.Paragraph ownerParagraph = wrap.shc() as global::WelriTec.Documents.Paragraph;
                        // The threshold is 74 plus the owner paragraph's left border space and
                        // line width. A frame whose left offset inside the client bounds is at
                        // least this gives an empty result.
                        float minIndent = 74f;
                        minIndent += ownerParagraph.Format.Borders.Left.Space + ownerParagraph.Format.Borders.Left.LineWidth;
                        if (frame.X - clientBounds.X < minIndent) {
                            // The strip right of the frame gets zero width when the client width
                            // does not exceed frame.Right.
                            float availableWidth = clientBounds.Width > frame.Right ? clientBounds.Width - frame.Right : 0f;
                            global::System.Drawing.RectangleF nextArea = new global::System.Drawing.RectangleF(frame.Right, location.Y, availableWidth, height);
                            // Looks for another frame in that strip and resolves it recursively
                            // with the same paragraph and area.
                            WrapInfo nextWrap = csn().nrt().scl(nextArea, jtr);
                            if (!nextWrap.sgz().IsEmpty) {
                                global::System.Drawing.RectangleF nextBounds = ComputeFloatingBounds(nextWrap, area, nextArea, paragraph, shiftBelowFrame, height);
                                // The second frame leaves no room, so text goes right after the
                                // first frame.
                                if (nextBounds.IsEmpty) {
                                    location.X = frame.Right + spacing;
                                    result.Width = clientBounds.Right - frame.Right - spacing;
                                    result = new global::System.Drawing.RectangleF(location, result.Size);
                                } else if (nextWrap.sgz().Bottom - frame.Bottom > 1f) {
                                    location.Y = frame.Bottom;
                                    result = new global::System.Drawing.RectangleF(location, result.Size);
                                } else if (nextBounds.Right > clientBounds.Right) {
                                    // Clips the second result so that it ends at
                                    // clientBounds.Right.
                                    result = new global::System.Drawing.RectangleF(nextBounds.Location, new global::System.Drawing.SizeF(clientBounds.Right - nextBounds.Left, nextBounds.Height));
                                } else {
                                    result = nextBounds;
                                }
                            } else {
                                // No further frame. If the first frame extends past the client
                                // right, the line goes below it, and when it does not start at the
                                // client left it is offset by FrameHorizontalDistanceFromText
                                // divided by 20.
                                if (clientBounds.Right < frame.Right) {
                                    if (location.X != clientBounds.X) {
                                        location.X = clientBounds.X + ownerParagraph.Format.FrameHorizontalDistanceFromText / 20f;
                                    }
                                    location.X += spacing;
                                    location.Y = frame.Bottom;
                                } else {
                                    location.X = frame.Right + spacing;
                                    result.Width = clientBounds.Right - frame.Right - spacing;
                                }
                                result = new global::System.Drawing.RectangleF(location, result.Size);
                            }
                        } else {
                            result = default(global::System.Drawing.RectangleF);
                        }
                    } else {
                        result = default(global::System.Drawing.RectangleF);
                    }
                    break;
                }
                case global::WelriTec.Documents.TextWrappingType.Left: {
                    // frame.Right - frame.Width equals frame.Left, so the text fills the gap
                    // between xne X and the frame. For example, frame X 300 and xne X 72 give
                    // width 228.
                    location.X = csm().xne().X;
                    result.Width = frame.Right - frame.Width - location.X;
                    result = new global::System.Drawing.RectangleF(location, new global::System.Drawing.SizeF(result.Width, result.Height));
                    break;
                }
                case global::WelriTec.Documents.TextWrappingType.Right: {
                    // Text goes right of the frame when room remains. For example, client X 72,
                    // width 468 and frame.Right 400 give 140. Otherwise it goes below the frame at
                    // xne X.
                    if (csm().xne().X <= frame.Right) {
                        float remainingWidth = clientBounds.Width - (frame.Right - clientBounds.Location.X);
                        if (remainingWidth > 0f) {
                            location.X = frame.Right;
                            result.Width = remainingWidth;
                        } else {
                            location.X = csm().xne().X;
                            location.Y = frame.Bottom;
                            result.Width = clientBounds.Width - (csm().xne().X - clientBounds.Location.X);
                            if (wrap.shm() && (style == global::WelriTec.Documents.TextWrappingStyle.Through || style == global::WelriTec.Documents.TextWrappingStyle.Tight)) {
                                crz.MaxExtent(frame.Bottom);
                            }
                        }
                    } else {
                        location.X = csm().xne().X;
                        result.Width = clientBounds.Width - (csm().xne().X - clientBounds.Location.X);
                    }
                    result = new global::System.Drawing.RectangleF(location, new global::System.Drawing.SizeF(result.Width, result.Height));
                    break;
                }
                case global::WelriTec.Documents.TextWrappingType.Largest: {
                    // Picks the wider side, with ties going left. For example, left 72, frame.Left
                    // 300, frame width 100 and client width 468 give 228 against 140, so the left
                    // side is used with width 227 after subtracting 1.
                    float leftSpace = frame.Left - left;
                    float rightSpace = clientBounds.Width - leftSpace - frame.Width;
                    if (leftSpace >= rightSpace) {
                        location.X = csm().xne().X;
                        if (location.X > left) {
                            result.Width = leftSpace - (location.X - left) - 1f;
                        } else {
                            result.Width = leftSpace - 1f;
                        }
                    } else if (csm().xne().X <= frame.Right) {
                        location.X = frame.Right;
                        result.Width = rightSpace;
                    } else {
                        location.X = csm().xne().X;
                        // When xne X is already past the frame, the right-side width shrinks by
                        // that overshoot.
                        result.Width = rightSpace - (csm().xne().X - frame.Right);
                    }
                    result = new global::System.Drawing.RectangleF(location, new global::System.Drawing.SizeF(result.Width, result.Height));
                    break;
                }
                default:
                    // Any other wrapping type leaves no room.
                    result = default(global::System.Drawing.RectangleF);
                    break;
            }
        }

        // When the result does not start at xne X, cso() has no children, and csl() is a LayoutBox
        // with ipm() set and a positive ipt(), the rectangle moves right by ipt() and narrows by
        // the same amount, keeping its right edge.
        if (!result.IsEmpty
            && result.X != csm().xne().X
            && cso().Children().Count == 0
            && csl() is LayoutBox
            && (csl() as LayoutBox).ipm()
            && (csl() as LayoutBox).ipt() > 0f) {
            result = new global::System.Drawing.RectangleF(result.X + (csl() as LayoutBox).ipt(), result.Y, result.Width - (csl() as LayoutBox).ipt(), result.Height);
        }
        return result;
    }

    /// <summary>
    /// True only when jty() is a DocumentBase whose previous sibling is a TextRange with text
    /// exactly one character long that contains the string from ColumnCollection.b. A null owner or
    /// any other sibling gives false.
    /// </summary>
    private bool IsSingleMarkBefore() {
        global::WelriTec.DocumentBase owner = jty() as global::WelriTec.DocumentBase;
        if (owner == null || !(owner.PreviousSibling is global::WelriTec.Fields.TextRange)) {
            return false;
        }
        global::WelriTec.Fields.TextRange previous = owner.PreviousSibling as global::WelriTec.Fields.TextRange;
        return previous.Text.Contains(global::WelriTec.Collections.ColumnCollection.b("", 2)) && previous.Text.Length == 1;
    }
}
