/*
 * Recovers a bit string from a square symbol matrix by walking rings (layers) outward from its
 * corners and then error-correcting the result. Each layer is read side by side in the order left,
 * bottom, right and top, collecting two parallel streams, outer and inner, from the pair of
 * adjacent columns or rows that make up that side. When the input is downward, coordinates at
 * multiples of 16 from Center.X are treated as grid lines that both widen the layer offsets and
 * are skipped while reading. The two streams are interleaved into words, which are reversed,
 * converted to integers, passed through Reed-Solomon decoding in CorrectCodewords, and then turned
 * back into bit strings. The check words are then dropped and stuffed bits removed, and the
 * remaining words are concatenated into the returned text.
 */
using System;
using System.Text;
using GaldeVik.WebUI;

internal partial class BarcodeLayout
{
    /// <summary>
    /// Counts how many entries of values fall in the inclusive range between start and end, in
    /// either order, counting duplicates once per entry; for values {0,16,32} and the range 20..10
    /// it returns 1. The layer code uses it to push a coordinate outward by one for each grid line
    /// crossed on its way to the center.
    /// </summary>
    private static int MeasureSpan(IntList2 values, int start, int end)
    {
        if (start > end)
        {
            int swap = start;
            start = end;
            end = swap;
        }
        int count = 0;
        for (int position = start; position <= end; position++)
        {
            foreach (int value in values)
            {
                if (value == position)
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// The result out parameter is only set to a new empty list here; the decoded bits come back
    /// through the return value.
    /// </summary>
    private static string EncodeSymbol(EncodingInput input, out StringList2 result)
    {
        result = new StringList2();
        StringList2 words = new StringList2();
        StringBuilder outer = new StringBuilder();
        StringBuilder inner = new StringBuilder();
        int wordSize = ClassifyCode(input.BlockCount);
        // Each stream supplies half of every word; the other half comes from the parallel stream.
        int half = wordSize / 2;
        IntList2 gridLines = new IntList2();

        if (input.IsDownward())
        {
            for (int i = 0; i < input.Matrix.ᜁ(); i++)
            {
                // Only Center.X is used, so the same list of positions serves as grid lines on
                // both axes.
                if (Math.Abs(input.Center.X - i) % 16 == 0)
                {
                    gridLines.Add(i);
                }
            }
        }

        for (int layer = 1; layer <= input.BlockCount; layer++)
        {
            int length = GetCodewordRatio(input.Direction, layer);

            int leftOuter = input.TopLeftCorner.X - 1 - layer * 2;
            // Shifts the column further out by one for each grid line between it and the column
            // left of the center, so ring spacing ignores grid lines.
            leftOuter -= MeasureSpan(gridLines, leftOuter, input.Center.X - 1);
            int leftInner = leftOuter + 1;
            if (ContainsValue(gridLines, leftOuter))
            {
                leftOuter--;
            }
            if (ContainsValue(gridLines, leftInner))
            {
                leftInner--;
            }
            // If a grid line pushed the inner column onto the outer one, the outer moves out
            // again; for example outer 7 and inner 8 with 8 a grid line give inner 7, so outer
            // becomes 6.
            if (leftOuter == leftInner)
            {
                leftOuter--;
            }
            int leftY = input.TopLeftCorner.Y - 1 - (layer - 1) * 2;
            leftY -= MeasureSpan(gridLines, leftY, input.Center.Y - 1);
            if (ContainsValue(gridLines, leftY))
            {
                leftY--;
            }
            int count = 0;
            // Count only advances on non-grid rows, so every side performs length reads into each
            // stream, whatever number of grid rows it passes.
            while (count < length)
            {
                if (ContainsValue(gridLines, leftY))
                {
                    leftY++;
                    continue;
                }
                outer.Append(input.Matrix.ᜂ(leftOuter, leftY));
                inner.Append(input.Matrix.ᜂ(leftInner, leftY));
                leftY++;
                count++;
            }

            int bottomOuter = input.BottomLeftCorner.Y + 1 + layer * 2;
            bottomOuter += MeasureSpan(gridLines, bottomOuter, input.Center.Y + 1);
            int bottomInner = bottomOuter - 1;
            if (ContainsValue(gridLines, bottomOuter))
            {
                bottomOuter++;
            }
            if (ContainsValue(gridLines, bottomInner))
            {
                bottomInner++;
            }
            if (bottomOuter == bottomInner)
            {
                bottomOuter++;
            }
            int bottomX = input.BottomLeftCorner.X - 1 - (layer - 1) * 2;
            bottomX -= MeasureSpan(gridLines, bottomX, input.Center.X - 1);
            if (ContainsValue(gridLines, bottomX))
            {
                bottomX--;
            }
            count = 0;
            // The bottom side walks rightward in X, reading the two rows below the bottom-left
            // corner.
            while (count < length)
            {
                if (ContainsValue(gridLines, bottomX))
                {
                    bottomX++;
                    continue;
                }
                outer.Append(input.Matrix.ᜂ(bottomX, bottomOuter));
                inner.Append(input.Matrix.ᜂ(bottomX, bottomInner));
                bottomX++;
                count++;
            }

            int rightOuter = input.BottomRightCorner.X + 1 + layer * 2;
            rightOuter += MeasureSpan(gridLines, rightOuter, input.Center.X + 1);
            int rightInner = rightOuter - 1;
            if (ContainsValue(gridLines, rightOuter))
            {
                rightOuter++;
            }
            if (ContainsValue(gridLines, rightInner))
            {
                rightInner++;
            }
            if (rightOuter == rightInner)
            {
                rightOuter++;
            }
            int rightY = input.BottomRightCorner.Y + 1 + (layer - 1) * 2;
            rightY += MeasureSpan(gridLines, rightY, input.Center.Y + 1);
            if (ContainsValue(gridLines, rightY))
            {
                rightY++;
            }
            count = 0;
            // The right side walks upward, so grid rows are skipped by decrementing instead.
            while (count < length)
            {
                if (ContainsValue(gridLines, rightY))
                {
                    rightY--;
                    continue;
                }
                outer.Append(input.Matrix.ᜂ(rightOuter, rightY));
                inner.Append(input.Matrix.ᜂ(rightInner, rightY));
                rightY--;
                count++;
            }

            int topOuter = input.TopRightCorner.Y - 1 - layer * 2;
            topOuter -= MeasureSpan(gridLines, topOuter, input.Center.Y - 1);
            int topInner = topOuter + 1;
            if (ContainsValue(gridLines, topOuter))
            {
                topOuter--;
            }
            if (ContainsValue(gridLines, topInner))
            {
                topInner--;
            }
            if (topOuter == topInner)
            {
                topOuter--;
            }
            int topX = input.TopRightCorner.X + 1 + (layer - 1) * 2;
            topX += MeasureSpan(gridLines, topX, input.Center.X + 1);
            if (ContainsValue(gridLines, topX))
            {
                topX++;
            }
            count = 0;
            // The top side walks leftward in X, which completes the ring begun on the left side.
            while (count < length)
            {
                if (ContainsValue(gridLines, topX))
                {
                    topX--;
                    continue;
                }
                outer.Append(input.Matrix.ᜂ(topX, topOuter));
                inner.Append(input.Matrix.ᜂ(topX, topInner));
                topX--;
                count++;
            }
        }

        // Interleaving below takes equal slices from both streams, so they must be the same
        // length.
        if (outer.Length != inner.Length)
        {
            throw new sprᤩ(BarCodeHtmlHelper.DecodeString("", 3));
        }

        string outerBits = outer.ToString();
        string innerBits = inner.ToString();
        StringBuilder interleaved = new StringBuilder();
        // Runs floor(length / half) times, and each pass consumes half characters from each
        // stream. A chunk is emitted back to front, alternating outer and inner, so with half 3,
        // "abc" and "xyz" give "czbyax".
        for (int offset = 0; offset <= outer.Length - half; offset += half)
        {
            string outerChunk = outerBits.Substring(0, half);
            string innerChunk = innerBits.Substring(0, half);
            outerBits = outerBits.Remove(0, half);
            innerBits = innerBits.Remove(0, half);
            for (int i = outerChunk.Length - 1; i >= 0; i--)
            {
                interleaved.Append(outerChunk[i]);
                interleaved.Append(innerChunk[i]);
            }
        }

        string bits = interleaved.ToString();
        // Cuts the interleaved bits into words of half * 2 characters, one word for each chunk
        // produced above.
        for (int offset = 0; offset <= outer.Length - half; offset += half)
        {
            string word = bits.Substring(0, half * 2);
            bits = bits.Remove(0, half * 2);
            words.Add(word);
        }

        // Reverses the word order before conversion, so the last words read come first in the
        // codeword array.
        words.Reverse();
        int[] codewords = new int[words.Count];
        for (int i = 0; i < words.Count; i++)
        {
            // Reads the word as binary with its most significant bit first; "0101" becomes 5.
            int value = 0;
            for (int j = 0; j < words.ᜀ(i).Length; j++)
            {
                value <<= 1;
                if (words.ᜀ(i)[j] == '1')
                {
                    value++;
                }
            }
            codewords[i] = value;
        }

        // SpareCapacity is passed as the number of check codewords the decoder uses.
        codewords = CorrectCodewords(codewords, input.SpareCapacity, input.BlockCount);
        words.Clear();
        for (int i = 0; i < codewords.Length; i++)
        {
            int value = codewords[i];
            StringBuilder word = new StringBuilder(wordSize);
            // Bits are taken from the lowest upward and inserted at the front, so the word is
            // written most significant bit first and is exactly wordSize long.
            for (int bit = 0; bit < wordSize; bit++)
            {
                if ((value & 1) == 1)
                {
                    word.Insert(0, BarCodeHtmlHelper.DecodeString("", 3));
                }
                else
                {
                    word.Insert(0, BarCodeHtmlHelper.DecodeString("", 3));
                }
                value >>= 1;
            }
            words.Add(word.ToString());
        }

        string text = "";
        // The last SpareCapacity words are the check words after the reversal, so they are
        // discarded before the data is assembled.
        words.RemoveRange(words.Count - input.SpareCapacity, input.SpareCapacity);
        for (int i = 0; i < words.Count; i++)
        {
            string word = words.ᜀ(i);
            // A word made of all '1' followed by a final '0' loses that final bit, so "111110"
            // becomes "11111".
            if (word[word.Length - 1] == '0')
            {
                bool stuffed = true;
                for (int j = 0; j < word.Length - 1; j++)
                {
                    if (word[j] != '1')
                    {
                        stuffed = false;
                        break;
                    }
                }
                if (stuffed)
                {
                    words.ᜀ(i, word.Remove(word.Length - 1, 1));
                }
            }
            else if (Convert.ToInt64(word) == 1)
            {
                words.ᜀ(i, word.Remove(word.Length - 1, 1));
            }
        }

        foreach (string word in words)
        {
            text += word;
        }
        return text;
    }

    private static int[] CorrectCodewords(int[] codewords, int eccCount, int blockCount)
    {
        // The field is chosen by block count: up to 2 keeps this one, 3 to 8 use the second, 9 to
        // 22 the third, and anything above 22 the fourth.
        GaloisField field = new GaloisField(67, 64);
        if (blockCount > 2)
        {
            if (blockCount <= 8)
            {
                field = new GaloisField(301, 256);
            }
            else if (blockCount <= 22)
            {
                field = new GaloisField(1033, 1024);
            }
            else
            {
                field = new GaloisField(4201, 4096);
            }
        }
        ReedSolomonBase decoder = new ReedSolomonBase(field);
        // Decode receives the full codeword array including check words, and its result replaces
        // the input array for the caller.
        codewords = decoder.Decode(codewords, eccCount);
        return codewords;
    }
}
