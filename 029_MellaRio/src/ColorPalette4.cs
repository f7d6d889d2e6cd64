/*
 * Keeps a table of packed colours in a SortedList whose integer keys run from 0, and turns each
 * entry into a Color. The constructor can first write 14 default entries at keys 0 to 13. It then
 * either adds a built-in block of 56 entries when no custom colours are given, or copies the
 * custom values in after the defaults. GetColor reads any index by wrapping it around the table
 * size. SetColors writes new entries starting at key 0, or at key 14 so that the default block is
 * kept. Each entry packs red in the low byte, green in the next and blue in the third.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
internal class ColorPalette4
{
    /// <summary>
    /// Keys are consecutive ints starting at 0, so a key lookup by position works and Count is the
    /// next free key. Values are boxed ints.
    /// </summary>
    private System.Collections.SortedList entries;
    internal ColorPalette4(System.Collections.SortedList customColors, bool includeDefaults)
    {
        entries = new System.Collections.SortedList();
        int index = 0;

        // The default block fills keys 0 to 13. This is why SetColors starts at 14 when asked to
        // keep the defaults.
        if (includeDefaults)
        {
            entries[index++] = 255;          //0
            entries[index++] = 65280;        //1
            entries[index++] = 16711680;     //2
            entries[index++] = 65535;        //3
            entries[index++] = 16711935;     //4
            entries[index++] = 16776960;     //5
            entries[index++] = 128;          //6
            entries[index++] = 32768;        //7
            entries[index++] = 8388608;      //8
            entries[index++] = 32896;        //9
            entries[index++] = 8388736;      //10
            entries[index++] = 8421376;      //11
            entries[index++] = 12632256;     //12
            entries[index++] = 8421504;      //13
        }
        // With no custom colours the built-in block is added and the constructor returns. With
        // defaults included, the table then holds 70 entries.
        if (customColors == null || customColors.Count == 0)
        {
            entries[index++] = 16751001;
            entries[index++] = 6697881;
            entries[index++] = 13434879;
            entries[index++] = 16777164;
            entries[index++] = 6684774;
            entries[index++] = 8421631;
            entries[index++] = 13395456;
            entries[index++] = 16764108;
            entries[index++] = 8388608;
            entries[index++] = 16711935;
            entries[index++] = 65535;
            entries[index++] = 16776960;
            entries[index++] = 8388736;
            entries[index++] = 128;
            entries[index++] = 8421376;
            entries[index++] = 16711680;
            entries[index++] = 16763904;
            entries[index++] = 16777164;
            entries[index++] = 13434828;
            entries[index++] = 10092543;
            entries[index++] = 16764057;
            entries[index++] = 13408767;
            entries[index++] = 16751052;
            entries[index++] = 10079487;
            entries[index++] = 16737843;
            entries[index++] = 13421619;
            entries[index++] = 52377;
            entries[index++] = 52479;
            entries[index++] = 39423;
            entries[index++] = 26367;
            entries[index++] = 10053222;
            entries[index++] = 9868950;
            entries[index++] = 6697728;
            entries[index++] = 6723891;
            entries[index++] = 13056;
            entries[index++] = 13107;
            entries[index++] = 13209;
            entries[index++] = 6697881;
            entries[index++] = 10040115;
            entries[index++] = 3355443;
            entries[index++] = 0;
            entries[index++] = 16777215;
            entries[index++] = 255;
            entries[index++] = 65280;
            entries[index++] = 16711680;
            entries[index++] = 65535;
            entries[index++] = 16711935;
            entries[index++] = 16776960;
            entries[index++] = 128;
            entries[index++] = 32768;
            entries[index++] = 8388608;
            entries[index++] = 32896;
            entries[index++] = 8388736;
            entries[index++] = 8421376;
            entries[index++] = 12632256;
            entries[index++] = 8421504;
            return;
        }
        for (int customIndex = 0; customIndex < customColors.Count; customIndex++)
        {
            // The SortedList indexer treats customIndex as a key, so the supplied list must be
            // keyed 0 to Count-1 and hold boxed ints, because GetColor casts each value to int.
            entries[index++] = customColors[customIndex];
        }
    }
    internal System.Drawing.Color GetColor(int index)
    {
        // The modulo wraps the index; for example, with 70 entries index 75 reads key 5. A
        // negative index gives a negative key, which is never stored.
        int value = (int)entries[index % entries.Count];
        // Unpacking example: a value of 0x030201 gives red 1, green 2 and blue 3.
        int red = value & 255;
        int green = (value & 65280) >> 8;
        int blue = (value & 16711680) >> 16;
        return System.Drawing.Color.FromArgb(red, green, blue);
    }
    private int GetValue(int index)
    {
        // Only the upper bound is checked. Indexes at or past Count return 0 and do not throw.
        if (index < entries.Count)
        {
            return (int)entries[index];
        }
        return 0;
    }
    private void SetValue(int value, int index)
    {
        // Setting through the indexer replaces an existing key or adds a new one, so writing past
        // the end grows the table.
        entries[index] = value;
    }
    private void SetColor(System.Drawing.Color color, int index)
    {
        // This is the same packing that GetColor unpacks; alpha is not stored.
        int value = color.R + (color.G << 8) + (color.B << 16);
        SetValue(value, index);
    }
    internal void SetColors(System.Drawing.Color[] colors, bool afterDefaults)
    {
        if (colors == null)
        {
            return;
        }
        if (colors.Length == 0)
        {
            return;
        }
        // Colours overwrite keys in order from the start index. Any colours that run past the
        // current Count are appended.
        int additionIndex = 0;
        if (afterDefaults)
        {
            additionIndex = 14;
        }
        for (int colorIndex = 0; colorIndex < colors.Length; colorIndex++)
        {
            int value = colors[colorIndex].R + (colors[colorIndex].G << 8) + (colors[colorIndex].B << 16);
            SetValue(value, additionIndex);
            additionIndex++;
        }
    }
}
