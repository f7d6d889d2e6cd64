// The reader of the XPS abbreviated geometry syntax (ECMA-388 path markup: command letters, numbers, "x,y" points) XPSRenderer builds paths, gradient points and dash arrays with, written from its calls.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

internal class PathDataReader
{
    private readonly string text;
    private int position;

    internal PathDataReader(string text)
    {
        this.text = text == null ? string.Empty : text;
    }

    // Starts reading at the given character.
    internal void ᜀ(int start)
    {
        this.position = start;
    }

    // The next command letter; numbers standing where a command is expected are passed over; '\0' at the end.
    internal char ᜄ()
    {
        while (true)
        {
            this.SkipSeparators();
            if (this.position >= this.text.Length)
            {
                return '\0';
            }
            char c = this.text[this.position];
            if (char.IsLetter(c))
            {
                this.position++;
                return c;
            }
            float ignored;
            if (!this.ᜀ(out ignored))
            {
                this.position++;
            }
        }
    }

    // Nothing but separators is left.
    internal bool ᜂ()
    {
        this.SkipSeparators();
        return this.position >= this.text.Length;
    }

    // The next number; false (and 0) when the next token is not a number.
    internal bool ᜀ(out float value)
    {
        value = 0f;
        this.SkipSeparators();
        int start = this.position;
        int i = start;
        if (i < this.text.Length && (this.text[i] == '+' || this.text[i] == '-'))
        {
            i++;
        }
        int digits = 0;
        while (i < this.text.Length && char.IsDigit(this.text[i]))
        {
            i++;
            digits++;
        }
        if (i < this.text.Length && this.text[i] == '.')
        {
            i++;
            while (i < this.text.Length && char.IsDigit(this.text[i]))
            {
                i++;
                digits++;
            }
        }
        if (digits == 0)
        {
            return false;
        }
        if (i < this.text.Length && (this.text[i] == 'e' || this.text[i] == 'E'))
        {
            int j = i + 1;
            if (j < this.text.Length && (this.text[j] == '+' || this.text[j] == '-'))
            {
                j++;
            }
            if (j < this.text.Length && char.IsDigit(this.text[j]))
            {
                while (j < this.text.Length && char.IsDigit(this.text[j]))
                {
                    j++;
                }
                i = j;
            }
        }
        this.position = i;
        value = float.Parse(this.text.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture);
        return true;
    }

    // The next "x,y" point.
    internal bool ᜀ(out PointF point)
    {
        point = PointF.Empty;
        int start = this.position;
        float x;
        float y;
        if (!this.ᜀ(out x) || !this.ᜀ(out y))
        {
            this.position = start;
            return false;
        }
        point = new PointF(x, y);
        return true;
    }

    // The next cubic segment: its two control points and end point.
    internal bool ᜀ(out PointF[] points)
    {
        points = null;
        int start = this.position;
        PointF[] result = new PointF[3];
        for (int i = 0; i < 3; i++)
        {
            if (!this.ᜀ(out result[i]))
            {
                this.position = start;
                return false;
            }
        }
        points = result;
        return true;
    }

    // All the numbers left, as written (a dash array).
    internal bool ᜀ(out string[] values)
    {
        List<string> list = new List<string>();
        while (true)
        {
            this.SkipSeparators();
            int start = this.position;
            float ignored;
            if (!this.ᜀ(out ignored))
            {
                break;
            }
            list.Add(this.text.Substring(start, this.position - start));
        }
        values = list.ToArray();
        return values.Length > 0;
    }

    private void SkipSeparators()
    {
        while (this.position < this.text.Length && (char.IsWhiteSpace(this.text[this.position]) || this.text[this.position] == ','))
        {
            this.position++;
        }
    }
}
