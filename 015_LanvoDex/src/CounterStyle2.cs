/*
 * Holds the settings of one named counter style: its kind, start value, symbol list, additive
 * number/text pairs, prefix, suffix, a lower and upper range, and the name of another style to
 * resolve to. Symbol and additive texts pass through DecodeEscapes before they are stored, using a
 * regex built once in the static constructor. SetDocument must be called before ResolveAction,
 * because that property looks styles up by name in the attached NodeCollection. Builder and
 * ResolveAction hand out a new CounterStyle3 made from a style on each access.
 */
using System.Text.RegularExpressions;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using System;
using LanvoDex.Actions;

internal class CounterStyle2
{
    private string name;
    private CounterStyleType style;
    private int startValue;
    private List<string> symbols;
    private string prefix;
    private string suffix;
    private float rangeLower;
    private float rangeUpper;
    private List<AdditiveSymbol> additives;
    private string destination;
    private NodeCollection document;
    private static Regex escapePattern;

    public CounterStyle2(string name)
    {
        this.name = name;
        // A new style starts counting at 1, and its range starts unbounded on both sides.
        this.startValue = 1;
        // Assigned through the Symbols setter so the list exists before AddSymbols or Clone append
        // to it.
        this.Symbols = new List<string>();
        this.rangeLower = float.NegativeInfinity;
        this.rangeUpper = float.PositiveInfinity;
        this.additives = new List<AdditiveSymbol>();
    }

    internal void SetDocument(NodeCollection document)
    {
        this.document = document;
    }

    public string Name
    {
        get { return name; }
    }

    internal NodeCollection Document
    {
        get { return document; }
    }

    public CounterStyleType Style
    {
        get { return style; }
        set { style = value; }
    }

    public int StartValue
    {
        get { return startValue; }
        set { startValue = value; }
    }

    /// <summary>
    /// Each value is decoded, then appended in argument order, so repeated calls extend the list.
    /// </summary>
    internal void AddSymbols(params string[] values)
    {
        foreach (string value in values)
        {
            symbols.Add(DecodeEscapes(value));
        }
    }

    /// <summary>
    /// Builds the result only from the regex matches: for each match the first character is
    /// dropped, the rest is parsed as hexadecimal and appended as one UTF-16 char. A match whose
    /// characters after the first are 41 gives 'A'. Text outside matches is not copied, so input
    /// with no matches gives an empty string. A remainder that is not hex throws FormatException,
    /// and the char cast keeps only the low 16 bits of larger values.
    /// </summary>
    private static string DecodeEscapes(string text)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        foreach (System.Text.RegularExpressions.Match match in escapePattern.Matches(text))
        {
            builder.Append((char)int.Parse(match.Value.Substring(1), System.Globalization.NumberStyles.HexNumber));
        }
        return builder.ToString();
    }

    public List<string> Symbols
    {
        get { return symbols; }
        set { symbols = value; }
    }

    public string Prefix
    {
        get { return prefix; }
        set { prefix = value; }
    }

    public string Suffix
    {
        get { return suffix; }
        set { suffix = value; }
    }

    public float RangeLower
    {
        get { return rangeLower; }
        set { rangeLower = value; }
    }

    public float RangeUpper
    {
        get { return rangeUpper; }
        set { rangeUpper = value; }
    }

    /// <summary>
    /// Reads the arguments as alternating pairs, an int weight followed by a string, so (1000, "M",
    /// 900, "CM") adds two entries. A non-int in a weight position throws InvalidCastException, and
    /// a trailing weight with no text makes Current throw InvalidOperationException.
    /// </summary>
    internal void AddAdditives(params object[] values)
    {
        System.Collections.IEnumerator enumerator = values.GetEnumerator();
        while (enumerator.MoveNext())
        {
            int number = (int)enumerator.Current;
            enumerator.MoveNext();
            string text = DecodeEscapes((string)enumerator.Current);
            additives.Add(new AdditiveSymbol(number, text));
        }
    }

    public List<AdditiveSymbol> Additives
    {
        get { return additives; }
    }

    public string Destination
    {
        get { return destination; }
        set { destination = value; }
    }

    /// <summary>
    /// The copy gets its own symbol list and a fresh AdditiveSymbol for each entry, so editing
    /// either style's lists leaves the other unchanged. The document is not copied, so the copy
    /// needs SetDocument before ResolveAction.
    /// </summary>
    internal CounterStyle2 Clone()
    {
        CounterStyle2 copy = new CounterStyle2(name);
        copy.style = style;
        copy.startValue = startValue;
        string[] symbolArray = new string[symbols.Count];
        symbols.CopyTo(symbolArray);
        copy.symbols.AddRange(symbolArray);
        copy.prefix = prefix;
        copy.suffix = suffix;
        copy.rangeLower = rangeLower;
        copy.rangeUpper = rangeUpper;
        foreach (AdditiveSymbol additive in additives)
        {
            copy.additives.Add(additive.Clone());
        }
        copy.destination = destination;
        return copy;
    }

    public CounterStyle3 Builder
    {
        get { return CounterStyle3.Create(this); }
    }

    /// <summary>
    /// Uses destination's builder only when destination is non-empty and Document.Contains returns
    /// false for it. Otherwise it falls back to the style named by the Decrypt result.
    /// </summary>
    public CounterStyle3 ResolveAction
    {
        get
        {
            if (!string.IsNullOrEmpty(destination) && !Document.Contains(destination))
            {
                return Document.Get(destination).Builder;
            }
            return Document.Get(PdfNamedAction.Decrypt("", 0)).Builder;
        }
    }

    /// <summary>
    /// Runs once before the first use of DecodeEscapes, and compiles the pattern.
    /// </summary>
    static CounterStyle2()
    {
        int key = 8;
        escapePattern = new System.Text.RegularExpressions.Regex(PdfNamedAction.Decrypt("", key), System.Text.RegularExpressions.RegexOptions.Compiled);
    }

    internal enum CounterStyleType
    {
        Repeating, Numeric, Alphabetic, Symbolic, Additive, NonRepeating, Override
    }

    /// <summary>
    /// Immutable pair of an integer weight and its text; Clone returns a new instance with the same
    /// two values.
    /// </summary>
    internal class AdditiveSymbol
    {
        private int number;
        private string text;

        public AdditiveSymbol(int number, string text)
        {
            this.number = number;
            this.text = text;
        }

        public int Number
        {
            get { return number; }
        }

        public string Text
        {
            get { return text; }
        }

        internal AdditiveSymbol Clone()
        {
            return new AdditiveSymbol(number, text);
        }
    }
}
