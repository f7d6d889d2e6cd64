/*
 * Checks windows of fourteen consecutive bar widths along one image row against a fixed width
 * ratio, and sizes a BarcodeSegment table from the width count. ScanForPattern returns the start
 * of the first matching window through MatchAt. LocatePattern swaps the head and tail sizes and
 * keeps the last match it finds.
 */
using System.Drawing;

internal class PatternDetector {
    public PatternDetector() {
    }

    /// <summary>
    /// Example: 30 widths gives a four-slot array with slots 1 and 2 filled, while 56 or more
    /// widths give null.
    /// </summary>
    public BarcodeSegment[] SelectPatternTable(sprᤸ widths) {
        if (widths.Count < 26) {
            BarcodeSegment[] smallest = new BarcodeSegment[3];
            smallest[1] = BarcodeSegment.ᜁ;
            return smallest;
        }
        if (widths.Count < 34) {
            BarcodeSegment[] small = new BarcodeSegment[4];
            small[1] = BarcodeSegment.ᜁ;
            small[2] = BarcodeSegment.ᜁ;
            return small;
        }
        if (widths.Count < 48) {
            BarcodeSegment[] medium = new BarcodeSegment[6];
            medium[1] = BarcodeSegment.ᜁ;
            medium[3] = BarcodeSegment.ᜁ;
            medium[4] = BarcodeSegment.ᜁ;
            return medium;
        }
        if (widths.Count < 56) {
            BarcodeSegment[] large = new BarcodeSegment[7];
            large[1] = BarcodeSegment.ᜁ;
            large[2] = BarcodeSegment.ᜁ;
            large[4] = BarcodeSegment.ᜁ;
            large[5] = BarcodeSegment.ᜁ;
            return large;
        }
        return null;
    }

    public int ScanForPattern(sprᤸ widths, int row, sprᤠ image) {
        // With exactly 21 widths, only offset 0 is tried; with fewer than 21, no offset is tried
        // and the method returns -1.
        if (widths.Count - 21 == 0) {
            return MatchAt(0, widths, row, image);
        }
        for (int i = 0; i < widths.Count - 21; i++) {
            int position = MatchAt(i, widths, row, image);
            if (position != -1) {
                return position;
            }
        }
        return -1;
    }

    private int MatchAt(int offset, sprᤸ widths, int row, sprᤠ image) {
        int position = offset == 0 ? 0 : widths.ᜀ(0, offset - 1);
        // The window is rejected if its first pixel, or the next pixel when it lies inside the
        // bounds, reads 128 or more.
        if (image.ᜀ(position, row) >= 128) {
            return -1;
        }
        Rectangle bounds = image.ᜋ();
        if (position + 1 < bounds.Width - 1 && image.ᜀ(position + 1, row) >= 128) {
            return -1;
        }

        sprᤸ head = widths.ᜁ(offset, offset + 6 - 1);
        sprᤸ tail = widths.ᜁ(offset + 6, offset + 6 + 8 - 1);
        float ratio = (float)head.ᜅ() / (float)tail.ᜅ();
        // The six-width head and eight-width tail must have a ratio within ±10% of 0.5882353: head
        // 30 and tail 50 give 0.6, which passes. A zero tail gives infinity or NaN, and both fail
        // the test.
        if (!(ratio / 0.5882353f >= 0.9) || !(ratio / 0.5882353f <= 1.1)) {
            return -1;
        }

        return offset == 0 ? 0 : widths.ᜀ(0, offset - 1);
    }

    public int LocatePattern(sprᤸ widths, int row, sprᤠ image) {
        int result = -1;
        for (int i = 0; i < widths.Count - 6 - 8; i++) {
            int position = i == 0 ? 0 : widths.ᜀ(0, i - 1);
            if (image.ᜀ(position, row) >= 128) {
                continue;
            }
            Rectangle bounds = image.ᜋ();
            if (position + 1 < bounds.Width - 1 && image.ᜀ(position + 1, row) >= 128) {
                continue;
            }

            sprᤸ head = widths.ᜁ(i, i + 8 - 1);
            sprᤸ tail = widths.ᜁ(i + 8, i + 6 + 8 - 1);
            float ratio = (float)tail.ᜅ() / (float)head.ᜅ();
            if (!(ratio / 0.5882353f >= 0.9) || !(ratio / 0.5882353f <= 1.1)) {
                continue;
            }

            // The loop never breaks, so each later match overwrites the result, and the position
            // is taken through the window's last width.
            result = widths.ᜀ(0, i + 6 + 8 - 1);
        }
        return result;
    }

    public class DetectionResult {
        public BarcodeSegment[] Patterns;
        public int StartIndex = -1;
        public int EndIndex = -1;

        public DetectionResult() {
        }
    }
}
