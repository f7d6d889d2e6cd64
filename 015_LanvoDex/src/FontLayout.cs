/*
 * Describes one run of encoded text and builds its per-character glyph cells on demand. The
 * constructor stores the run's code bytes, name, children, metrics table and extents, and clones
 * the owner's text state; every later spacing and scale calculation reads that clone. Image hands
 * out a GlyphEnumerable, whose GlyphEnumerator calls GetGlyph with index 0, 1, 2 and so on while
 * index times Count stays below the length of ToString, which is Name. MinX and MinY then sum over
 * those glyphs.
 */
using System;
using System.Collections;
using LanvoDex.General.Render.ViewLayer.Entities;

internal partial class FontLayout : IDocumentNode
{
    private readonly LayerContext owner;

    private readonly string name;

    private readonly byte[] codes;

    private readonly Hashtable attributes;

    private readonly double maxX;

    private readonly double size;

    private readonly FontFlags flags;

    private int count;

    private ValueBase[] children;

    private bool isEmpty;

    private bool scaled;

    private double maxY;

    private readonly ITextState textState;

    private ITransformMatrix matrix;

    private ITransformMatrix transform;

    private IDocumentNode cachedLayout;

    private ITextRun content;

    /// <summary>
    /// Throws when owner or codes is null. Every other argument, including name, children and
    /// attributes, is stored without checks.
    /// </summary>
    public FontLayout(LayerContext owner, string name, ValueBase[] children, byte[] codes, int count, double size, Hashtable attributes, double maxX, FontFlags flags, double maxY, ITransformMatrix transform, bool isEmpty, bool scaled, ITextRun content, FontCache3 resources)
    {
        if (owner == null)
        {
            throw new ArgumentNullException("owner");
        }
        if (codes == null)
        {
            throw new ArgumentNullException("runes");
        }
        this.owner = owner;
        textState = (ITextState)owner.TextState.Clone();
        matrix = owner.GraphicsState.Matrix;
        this.transform = transform;
        this.size = size;
        this.flags = flags;
        this.attributes = attributes;
        this.maxX = maxX;
        this.name = name;
        this.codes = codes;
        this.count = count;
        this.children = children;
        this.maxY = maxY;
        this.isEmpty = isEmpty;
        this.scaled = scaled;
        this.content = content;
        this.resources = resources;
    }

    public FontCache3 Resources
    {
        get
        {
            return resources;
        }
    }

    public IDocumentNode CachedLayout
    {
        get
        {
            if (cachedLayout == null)
            {
                // Created from this node's own inputs on the first read and kept, so every later
                // read returns the same instance.
                cachedLayout = LayerFactory.CreateFontRunLayer(owner, content, name, children, codes, count, size, attributes, flags, maxX, maxY, isEmpty, true, resources);
            }
            return cachedLayout;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
    }

    public byte[] CodeBytes
    {
        get
        {
            return codes;
        }
    }

    public ValueBase[] Children
    {
        get
        {
            return children;
        }
    }

    public int Count
    {
        get
        {
            return count;
        }
    }

    public ITextRun Content
    {
        get
        {
            return content;
        }
    }

    public double Scale
    {
        get
        {
            return textState.HorizontalScale;
        }
    }

    public bool IsEmpty
    {
        get
        {
            return isEmpty;
        }
    }

    public Hashtable Attributes
    {
        get
        {
            return attributes;
        }
    }

    /// <summary>
    /// Adds each glyph's metrics Left plus its advance, which is Width, plus Height for code 32
    /// (GetGlyph puts the rise in Height). For example, two non-space glyphs with Left 500 and 400
    /// and Width 1 give 501 on the loop's second pass and 902 after the final close-out.
    /// </summary>
    public double MinX
    {
        get
        {
            double total = 0.0;
            double run = 0.0;
            IGlyphCell previous = null;
            IEnumerator enumerator = Image.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    IGlyphCell current = (IGlyphCell)enumerator.Current;
                    // A previous glyph's advance is folded in only once the pending run is
                    // positive; otherwise its Left carries forward into the next glyph's run.
                    if (run > 0.0)
                    {
                        if (previous.Code != 32)
                        {
                            run += previous.Width;
                        }
                        else
                        {
                            run += previous.Height + previous.Width;
                        }
                        total += run;
                        run = 0.0;
                    }
                    run += current.Color.Left;
                    previous = current;
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            // Closes out the last glyph, which the loop never reaches. With no glyphs the total
            // stays 0.
            if (previous != null)
            {
                if (previous.Code != 32)
                {
                    run += previous.Width;
                }
                else
                {
                    run += previous.Height;
                    run += previous.Width;
                }
                total += run;
                run = 0.0;
            }
            return total;
        }
    }

    /// <summary>
    /// Sums every glyph's metrics Top, giving 0 when the run has no glyphs.
    /// </summary>
    public double MinY
    {
        get
        {
            double total = 0.0;
            IEnumerator enumerator = Image.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    IGlyphCell glyph = (IGlyphCell)enumerator.Current;
                    total += glyph.Color.Top;
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            return total;
        }
    }

    public FontFlags Flags
    {
        get
        {
            return flags;
        }
    }

    public ITransformMatrix Origin
    {
        get
        {
            return textState.TextMatrix();
        }
    }

    public ITransformMatrix Size
    {
        get
        {
            return textState.LineMatrix();
        }
    }

    /// <summary>
    /// A scaled run adds character spacing and then applies the word-spacing percentage. For
    /// example, maxX 10, CharSpacing 2 and WordSpacing 50 give (10 + 2) * 0.5 = 6.
    /// </summary>
    public double MaxX
    {
        get
        {
            if (!scaled)
            {
                return maxX;
            }
            double result = maxX + textState.CharSpacing;
            result *= textState.WordSpacing / 100.0;
            return result;
        }
    }

    /// <summary>
    /// A scaled run treats maxY as thousandths and then applies horizontal scale and the
    /// word-spacing percentage. For example, maxY 500, HorizontalScale 12 and WordSpacing 100 give
    /// 0.5 * 12 * 1 = 6.
    /// </summary>
    public double MaxY
    {
        get
        {
            if (!scaled)
            {
                return maxY;
            }
            double result = maxY / 1000.0 * textState.HorizontalScale;
            result *= textState.WordSpacing / 100.0;
            return result;
        }
    }

    /// <summary>
    /// Returns a new enumerable on each read, so each walk recomputes every glyph through GetGlyph.
    /// </summary>
    public IGlyphCollection Image
    {
        get
        {
            return new GlyphEnumerable(this);
        }
    }

    public IGlyphCell GetGlyph(int index)
    {
        // The code is read from the Count bytes starting at index * Count, most significant byte
        // first. With Count 2 and bytes 0x01, 0x41 the code is 0x0141; past the end of CodeBytes
        // the code stays 0.
        int code = 0;
        if (index * Count < CodeBytes.Length)
        {
            for (int i = 0; i < Count; i++)
            {
                code = CodeBytes[i + index * Count] << 8 * (Count - i - 1) | code;
            }
        }
        Thickness metrics = Thickness.Empty;
        double spacing = textState.CharSpacing;
        double leading = textState.Leading();
        // The metrics table is keyed by the int code. A found entry has leading subtracted from
        // its Bottom; a missing one leaves metrics at Thickness.Empty.
        if (Attributes.Contains(code))
        {
            metrics = (Thickness)Attributes[code];
            metrics = new Thickness(metrics.Left, metrics.Top, metrics.Right, metrics.Bottom - leading);
        }
        if (scaled)
        {
            spacing = textState.CharSpacing;
            // The rise is added to the spacing only for a space in a run with one byte per code.
            if (Name[index] == ' ' && Count == 1)
            {
                spacing += textState.Rise;
            }
            // Left and spacing are both multiplied by WordSpacing / 100, so Left 500 at
            // WordSpacing 80 becomes 400.
            metrics.Left = metrics.Left * (textState.WordSpacing / 100.0);
            spacing *= textState.WordSpacing / 100.0;
        }
        // Name and Children are indexed by glyph index, so both need an entry for each glyph. The
        // spacing goes into the glyph's Width slot and the rise into its Height slot.
        return new Glyph(index, code, Name[index], Children[index], metrics, spacing, textState.Rise);
    }

    public override string ToString()
    {
        return Name;
    }

    /// <summary>
    /// Each GetEnumerator call starts a fresh walk at index 0.
    /// </summary>
    internal class GlyphEnumerable : IGlyphCollection
    {
        private IDocumentNode node;

        public GlyphEnumerable(IDocumentNode node)
        {
            this.node = node;
        }

        public IEnumerator GetEnumerator()
        {
            return new GlyphEnumerator(node);
        }
    }

    /// <summary>
    /// Read-only holder filled by GetGlyph, in which Color carries the metrics, Width the spacing
    /// and Height the rise.
    /// </summary>
    internal struct Glyph : IGlyphCell
    {
        private char symbol;

        private ValueBase character;

        private Thickness color;

        private double width;

        private double height;

        private int column;

        private int code;

        public Glyph(int column, int code, char symbol, ValueBase character, Thickness color, double width, double height)
        {
            this.symbol = symbol;
            this.character = character;
            this.color = color;
            this.width = width;
            this.column = column;
            this.code = code;
            this.height = height;
        }

        public char Symbol
        {
            get
            {
                return symbol;
            }
        }

        public ValueBase Character
        {
            get
            {
                return character;
            }
        }

        public Thickness Color
        {
            get
            {
                return color;
            }
        }

        public double Width
        {
            get
            {
                return width;
            }
        }

        public double Height
        {
            get
            {
                return height;
            }
        }

        public int Code
        {
            get
            {
                return code;
            }
        }

        public int Column
        {
            get
            {
                return column;
            }
        }
    }

    internal class GlyphEnumerator : IEnumerator
    {
        private IDocumentNode node;

        private int index;

        private IGlyphCell current;

        public GlyphEnumerator(IDocumentNode node)
        {
            this.node = node;
        }

        public bool MoveNext()
        {
            // For example, a Name of length 4 with Count 2 yields glyphs 0 and 1, then stops at
            // index 2 because 2 * 2 = 4.
            if (index * node.Count >= node.ToString().Length)
            {
                return false;
            }
            current = node.GetGlyph(index);
            index++;
            return true;
        }

        /// <summary>
        /// Only the index is rewound, so Current keeps the last glyph until the next MoveNext.
        /// </summary>
        public void Reset()
        {
            index = 0;
        }

        /// <summary>
        /// Null before the first MoveNext; after MoveNext returns false it still holds the last
        /// glyph.
        /// </summary>
        object IEnumerator.Current
        {
            get
            {
                return current;
            }
        }
    }
}
