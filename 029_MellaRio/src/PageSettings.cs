/*
 * Holds the settings for one page or shape: a validated name, a style string in Source, flags, and
 * edge offsets that default to -1. The Name setter accepts only keys of a shared lookup table,
 * which it builds in LookupTables the first time any instance assigns a name. ApplyStyle first
 * runs Source through ParseLayout to set the shape's width and height units. It then forwards each
 * positive edge offset through the shape's Handle(). Because only values above zero are forwarded,
 * the -1 defaults act as unset.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal class PageSettings
{
    /// <summary>
    /// Starts null and is set only through Name, which rejects null, so once assigned it always
    /// holds a table key.
    /// </summary>
    string name = null;
    internal string Label = null;
    internal string Source = null;
    internal string Description = null;
    internal bool IsVisible = false;
    internal bool IsLocked = false;
    internal bool IsEnabled = true;
    internal bool IsDirty = true;

    internal string Name
    {
        get
        {
            return name;
        }
        set
        {
            // Null must be rejected here, because Dictionary.TryGetValue below throws
            // ArgumentNullException for a null key.
            if (value == null)
            {
                throw new CriteriaException(StatusCode.InvalidValue, RecordTableEnumerator.Convert("", 16));
            }

            // The table is built only once and kept in the static LookupTables field, so later
            // assignments from every instance reuse it; the capacity of 18 matches the 18 entries
            // mapped to 0 through 17.
            if (LookupTables.LookupTable046 == null)
            {
                // Construct a dictionary
                Dictionary<string, int> aux = new Dictionary<string, int>(18);
                aux.Add(RecordTableEnumerator.Convert("", 16), 0);
                aux.Add(RecordTableEnumerator.Convert("", 16), 1);
                aux.Add(RecordTableEnumerator.Convert("", 16), 2);
                aux.Add(RecordTableEnumerator.Convert("", 16), 3);
                aux.Add(RecordTableEnumerator.Convert("", 16), 4);
                aux.Add(RecordTableEnumerator.Convert("", 16), 5);
                aux.Add(RecordTableEnumerator.Convert("", 16), 6);
                aux.Add(RecordTableEnumerator.Convert("", 16), 7);
                aux.Add(RecordTableEnumerator.Convert("", 16), 8);
                aux.Add(RecordTableEnumerator.Convert("", 16), 9);
                aux.Add(RecordTableEnumerator.Convert("", 16), 10);
                aux.Add(RecordTableEnumerator.Convert("", 16), 11);
                aux.Add(RecordTableEnumerator.Convert("", 16), 12);
                aux.Add(RecordTableEnumerator.Convert("", 16), 13);
                aux.Add(RecordTableEnumerator.Convert("", 16), 14);
                aux.Add(RecordTableEnumerator.Convert("", 16), 15);
                aux.Add(RecordTableEnumerator.Convert("", 16), 16);
                aux.Add(RecordTableEnumerator.Convert("", 16), 17);
                LookupTables.LookupTable046 = aux;
            }

            int options;
            // A value passes only if it is a key and its mapped number lies in 0..17; otherwise
            // CriteriaException is thrown and name keeps its previous value.
            if (!LookupTables.LookupTable046.TryGetValue(value, out options) || options < 0 || options > 17)
            {
                throw new CriteriaException(StatusCode.InvalidValue, RecordTableEnumerator.Convert("", 16));
            }

            name = value;
        }
    }

    /// <summary>
    /// Source is parsed before the offsets are applied, and a null Source skips parsing entirely;
    /// each of Left, Right, Bottom and Top is forwarded only when greater than zero, so both 0 and
    /// -1 leave the shape untouched.
    /// </summary>
    internal void ApplyStyle(PictureShape shape, int resolution)
    {
        if (Source != null)
        {
            PageSettings.ParseLayout(Source, shape, resolution);
        }

        // For example, Left = 12 calls shape.Handle().Bottom(12), while Left = -1 makes no call.
        if (Left > 0)
        {
            shape.Handle().Bottom(Left);
        }

        if (Right > 0)
        {
            shape.Handle().Hanging(Right);
        }

        if (Bottom > 0)
        {
            shape.Handle().Trailing(Bottom);
        }

        if (Top > 0)
        {
            shape.Handle().Leading(Top);
        }
    }

    /// <summary>
    /// style must not be null, since Split is called on it directly; it is split on ';' into
    /// entries, and each entry on ':' into a name and a value.
    /// </summary>
    internal static void ParseLayout(string style, DrawingObject shape, int resolution)
    {
        string[] mainParts;
        // Extracting the position attribute and size attribute
        {
            char[] splitter = new char[] { ';' };
            mainParts = style.Split(splitter);
        }

        // max indexes the current entry, and the loop ends once every entry has been visited.
        int max = 0;
        for (; ;)
        {
            if (max >= mainParts.Length)
            {
                break;
            }

            // The name of the attribute
            string name;
            // The value of the attribute
            double value;
            char[] splitter0 = new char[] { ':' };
            string[] additionalParts = mainParts[max].Split(splitter0);

            // Do nothing if the attribute is not defined
            if (additionalParts.Length != 2)
            {
                max++;
                continue;
            }

            // Only the name is trimmed; the value text goes to ConvertLength unchanged, together
            // with resolution.
            name = additionalParts[0].Trim();

            // The width
            if (name == RecordTableEnumerator.Convert("", 15))
            {
                shape.SetWidthUnits(PartXmlLoader.ConvertLength(additionalParts[1],
                    RecordTableEnumerator.Convert("", 15), resolution));
            }
            // The height
            else if (name == RecordTableEnumerator.Convert("", 15))
            {
                value = PartXmlLoader.ConvertLength(additionalParts[1],
                    RecordTableEnumerator.Convert("", 15), resolution);

                // Value texts of five characters or fewer skip this correction. For example, with
                // width units 2, width pixels 100, height pixels 50 and a converted value of 10,
                // the first test holds (720 > 500 and 144 < 200), so value becomes 2 / 100 * 50 =
                // 1.
                if (additionalParts[1].Length > 5)
                {
                    if (value * 72d > shape.GetHeightPixels() * 10
                        && shape.GetWidthUnits() * 72d < shape.GetWidthPixels() * 2)
                    {
                        value = shape.GetWidthUnits() / shape.GetWidthPixels() * shape.GetHeightPixels();
                    }
                    else if (shape.GetWidthUnits() * 72d > shape.GetWidthPixels() * 10
                        && shape.GetHeightUnits() * 72d < shape.GetHeightPixels() * 5)
                    {
                        // This branch rescales the width from the current height units, which are
                        // read before SetHeightUnits below replaces them.
                        shape.SetWidthUnits(shape.GetHeightUnits() / shape.GetHeightPixels() * shape.GetWidthPixels());
                    }
                }

                // Height is set to value in every case, whether it was corrected or not.
                shape.SetHeightUnits(value);
            }

            max++;
        }
    }

    /// <summary>
    /// The default of -1 means unset, because ApplyStyle skips every value that is not above zero.
    /// </summary>
    internal double Top = -1;
    internal double Bottom = -1;
    internal double Left = -1;
    internal double Right = -1;
    internal double Margin = -1;
    internal double Gap = -1;
}
