using System;
using System.Drawing;

internal class BorderRecord3 : RecordBase {
    private ColorPalette2 palette;

    internal BorderRecord3(RecordContext context, ColorPalette2 colors) {
        eml(4105);
        emc = context;
        palette = colors;
        emh(20);
        emd = new byte[20];
        emd[10] = 1;
        emd[12] = 77;
        emd[14] = 77;
        emd[16] = 60;
    }

    internal void WriteStyle(ShapeFormat format, int colorOffset) {
        if (format.Kind() == AlignmentKind5.Automatic) {
            return;
        }
        emd[10] &= 254;
        switch (format.FillType()) {
        case LockState.Automatic:
            emd[12] = (byte)((32 + colorOffset) % 56);
            break;
        case LockState.None:
            emd[10] |= 32;
            break;
        case LockState.Custom:
            if (!ColorHelper.adjm(format.FillColor())) {
                int fillIndex = palette.IndexOfColor(format.FillColor());
                WriteForegroundColor(format.FillColor(), fillIndex);
            }
            break;
        }
        switch (format.LineType()) {
        case LockState.Automatic:
            emd[14] = (byte)((32 + colorOffset) % 56);
            break;
        case LockState.None:
            emd[10] |= 16;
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

    private void WriteForegroundColor(Color color, int index) {
        if (index == -1) {
            index = palette.FindNearestIndex(color.R, color.G, color.B);
        }
        emd[0] = color.R;
        emd[1] = color.G;
        emd[2] = color.B;
        emd[12] = (byte)index;
    }

    private void WriteBackgroundColor(Color color, int index) {
        if (index == -1) {
            index = palette.FindNearestIndex(color.R, color.G, color.B);
        }
        emd[4] = color.R;
        emd[5] = color.G;
        emd[6] = color.B;
        emd[14] = (byte)index;
    }

    private void WriteSize(int size) {
        Array.Copy(BitConverter.GetBytes(size * 20), 0, emd, 16, 2);
    }

    private void WriteMarkerType(AlignmentKind5 kind) {
        switch (kind) {
        case AlignmentKind5.Plus:
            emd[8] = 9;
            return;
        case AlignmentKind5.None:
            emd[8] = 0;
            return;
        case AlignmentKind5.Automatic:
        case AlignmentKind5.Diamond:
            emd[8] = 2;
            return;
        case AlignmentKind5.Star:
            emd[8] = 5;
            return;
        case AlignmentKind5.Square:
            emd[8] = 1;
            return;
        case AlignmentKind5.X:
            emd[8] = 4;
            return;
        case AlignmentKind5.Dash:
            emd[8] = 7;
            return;
        case AlignmentKind5.Circle:
            emd[8] = 8;
            return;
        case AlignmentKind5.Dot:
            emd[8] = 6;
            return;
        case AlignmentKind5.Triangle:
            emd[8] = 3;
            return;
        }
    }
}
