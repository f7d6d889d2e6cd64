/*
 * Builds a 20-byte tag-4105 payload for a ShapeFormat: fill and line colors resolved through a
 * ColorPalette2, a marker code and a size. The constructor writes defaults that WriteStyle then
 * overwrites. WriteStyle only clears bit 0 of byte 10 and ORs other flags in, so a second call on
 * the same instance keeps the flags from the first.
 */
using System;
using System.Drawing;

internal class BorderRecord3 : PacketBase {
    private ColorPalette2 palette;

    /// <summary>
    /// Defaults are flags byte 10 = 1, color index bytes 12 and 14 = 77, and size bytes 16–17 = 60.
    /// </summary>
    internal BorderRecord3(RecordContext context, ColorPalette2 colors) {
        Tag(4105);
        this.context = context;
        palette = colors;
        Size(20);
        data = new byte[20];
        data[10] = 1;
        data[12] = 77;
        data[14] = 77;
        data[16] = 60;
    }

    internal void WriteStyle(ShapeFormat format, int colorOffset) {
        // An automatic marker keeps all defaults, including bit 0 of byte 10, which is cleared
        // only past this check.
        if (format.Kind() == AlignmentKind5.Automatic) {
            return;
        }
        data[10] &= 254;
        switch (format.FillType()) {
        case LockState.Automatic:
            // The index comes from the offset modulo 56: colorOffset 30 gives (32 + 30) % 56 = 6.
            data[12] = (byte)((32 + colorOffset) % 56);
            break;
        case LockState.None:
            data[10] |= 32;
            break;
        case LockState.Custom:
            // Colors are written only when ColorHelper.adjm returns false; otherwise index 77 and
            // zero RGB bytes stay.
            if (!ColorHelper.adjm(format.FillColor())) {
                int fillIndex = palette.IndexOfColor(format.FillColor());
                WriteForegroundColor(format.FillColor(), fillIndex);
            }
            break;
        }
        switch (format.LineType()) {
        case LockState.Automatic:
            data[14] = (byte)((32 + colorOffset) % 56);
            break;
        case LockState.None:
            data[10] |= 16;
            break;
        case LockState.Custom:
            if (!ColorHelper.adjm(format.LineColor())) {
                int lineIndex = palette.IndexOfColor(format.LineColor());
                WriteBackgroundColor(format.LineColor(), lineIndex);
            }
            break;
        }
        WriteMarkerType(format.Kind());
        WriteSize(format.ScaleLevel());
    }

    /// <summary>
    /// Writes RGB to bytes 0–2 and the index to byte 12, while the line variant below uses bytes
    /// 4–6 and 14. An index of -1 falls back to the nearest palette entry.
    /// </summary>
    private void WriteForegroundColor(Color color, int index) {
        if (index == -1) {
            index = palette.FindNearestIndex(color.R, color.G, color.B);
        }
        data[0] = color.R;
        data[1] = color.G;
        data[2] = color.B;
        data[12] = (byte)index;
    }

    private void WriteBackgroundColor(Color color, int index) {
        if (index == -1) {
            index = palette.FindNearestIndex(color.R, color.G, color.B);
        }
        data[4] = color.R;
        data[5] = color.G;
        data[6] = color.B;
        data[14] = (byte)index;
    }

    /// <summary>
    /// Multiplies the level by 20 and stores it in two bytes at offset 16, so level 5 stores 100.
    /// </summary>
    private void WriteSize(int size) {
        Array.Copy(BitConverter.GetBytes(size * 20), 0, data, 16, 2);
    }

    /// <summary>
    /// A kind not listed here leaves byte 8 as it was.
    /// </summary>
    private void WriteMarkerType(AlignmentKind5 kind) {
        switch (kind) {
        case AlignmentKind5.Plus:
            data[8] = 9;
            return;
        case AlignmentKind5.None:
            data[8] = 0;
            return;
        case AlignmentKind5.Automatic:
        case AlignmentKind5.Diamond:
            data[8] = 2;
            return;
        case AlignmentKind5.Star:
            data[8] = 5;
            return;
        case AlignmentKind5.Square:
            data[8] = 1;
            return;
        case AlignmentKind5.X:
            data[8] = 4;
            return;
        case AlignmentKind5.Dash:
            data[8] = 7;
            return;
        case AlignmentKind5.Circle:
            data[8] = 8;
            return;
        case AlignmentKind5.Dot:
            data[8] = 6;
            return;
        case AlignmentKind5.Triangle:
            data[8] = 3;
            return;
        }
    }
}
