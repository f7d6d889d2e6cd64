/*
 * Holds packed RGB integers keyed by index, taken from the given list or, when that is null or
 * empty, from a PaletteFactory method picked by kind (1 or anything else) with the requested
 * count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal class Palette2 {
    private SortedList colors;

    internal Palette2(SortedList source, int count, int kind) {
        if (source == null || source.Count == 0) {
            if (kind == 1) {
                colors = PaletteFactory.awqg(count);
            } else {
                colors = PaletteFactory.awqh(count);
            }
        } else {
            colors = source;
        }
    }

    /// <summary>
    /// Wraps the index by the entry count and unpacks red from bits 0–7, green 8–15 and blue 16–23,
    /// so 0x0080FF gives red 255 and green 128.
    /// </summary>
    internal Color GetColor(int index) {
        int item = (int)colors[index % colors.Count];
        int red = item & 0xFF;
        int green = (item & 0xFF00) >> 8;
        int blue = (item & 0xFF0000) >> 16;
        return Color.FromArgb(red, green, blue);
    }

    private int GetRawColor(int index) {
        if (index < colors.Count) return (int)colors[index];
        return 0;
    }

    private void SetRawColor(int rgb, int index) {
        colors[index] = rgb;
    }

    private void SetColor(Color color, int index) {
        int rgb = color.R + (color.G << 8) + (color.B << 16);
        SetRawColor(rgb, index);
    }
}
