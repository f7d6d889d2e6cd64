/// <summary>
/// Builds fill and style objects for a chart from a reader. ReadFill points the shared `writer` at
/// the given context and reads one name. It maps that name to one of six readers through a static
/// lookup table. Each reader fills a new object from values read by key with a default, then loops
/// over nested names, handing each known one to a smaller reader and calling ClosePartAndFlush for
/// any other. Colour values go to FillSettings and colour choices to TileSettings; both are created
/// on first use unless a caller sets them first.
/// </summary>
internal class FillReader : ChartPartBase, ChartPalette {
    /// <summary>
    /// Backing store for FillSettings. It stays null until the getter first runs or a caller
    /// assigns it.
    /// </summary>
    private IActionResolver fillSettings;

    /// <summary>
    /// Backing store for TileSettings, created lazily in the same way as fillSettings.
    /// </summary>
    private TileFillSettings tileSettings;

    public FillReader(ParserContext context) : base(context) {
    }

    /// <summary>
    /// Resolves every colour value in this reader: hatch foreground and background, gradient stops
    /// and the lazy style. The getter builds an ActionBuilder from iqt() only while the field is
    /// null. Assigning null therefore makes the next read build a fresh one, and assigning an
    /// object before the first read means the default is never built.
    /// </summary>
    public IActionResolver FillSettings {
        get {
            if (fillSettings == null) {
                fillSettings = new ActionBuilder(iqt());
            }
            return fillSettings;
        }
        set {
            fillSettings = value;
        }
    }

    /// <summary>
    /// Supplies each colour choice read by ReadColorChoices. It is built lazily with
    /// DefaultTileSettings(iqt()) and follows the same null-means-rebuild rule as FillSettings.
    /// </summary>
    internal TileFillSettings TileSettings {
        get {
            if (tileSettings == null) {
                tileSettings = new DefaultTileSettings(iqt());
            }
            return tileSettings;
        }
        set {
            tileSettings = value;
        }
    }

    /// <summary>
    /// Entry point that returns one fill object or null. A null name and a name not in the table
    /// both lead to ClosePartAndFlush and a null result, so callers must handle null. A matched
    /// index returns the sub-reader's object straight away, and the calls after the switch run only
    /// on a miss.
    /// </summary>
    public Fill2 ReadFill(ActionContext3 context) {
        string name;
        int index;
        // Must run first, because every private reader below reads through `writer` and is only
        // reached from this method.
        SetWriter(context);
        // The name is read from the context rather than from `writer`. On null nothing is
        // dispatched.
        if ((name = context.ᜎ()) == null) {
            ClosePartAndFlush();
            return null;
        }
        // The name-to-index table is static, so it is built once on the first call and reused by
        // every instance afterwards. Index 0 dispatches to ReadChartNode, 1 to ReadGradientFill
        // and so on up to 5 for ReadLazyStyle.
        if (CharacterMaps.utk == null) {
            System.Collections.Generic.Dictionary<string, int> dic = new System.Collections.Generic.Dictionary<string, int>(6);
            dic.Add(LanvoDex.Actions.PdfNamedAction.b("㛉㛏㛀㠹㠑㠚㡞㡓㠊㜗㑺䳻䩴丵", 0), 0);
            dic.Add(LanvoDex.Actions.PdfNamedAction.b("㜋㛖㚏㚞㝅㗗㛻㡺㟹㚴㚖㡫㝷㙈㛒", 0), 1);
            dic.Add(LanvoDex.Actions.PdfNamedAction.b("㗍㗕㤔㜇㗧㌷㞹㚈㚛㝸㜍㝃㢶㜐䳻䩴丵", 0), 2);
            dic.Add(LanvoDex.Actions.PdfNamedAction.b("㙗㚔㚩㛒㡴㙦㘺㙾㘉㛏㝸㤹㛒㡆㝶㡉㚲", 0), 3);
            dic.Add(LanvoDex.Actions.PdfNamedAction.b("㚞㜏㛼㑲䤱䪴丵", 0), 4);
            dic.Add(LanvoDex.Actions.PdfNamedAction.b("㙏㟒㡐䤲䦺丵", 0), 5);
            CharacterMaps.utk = dic;
        }
        // TryGetValue leaves index at 0 on a miss. Dispatch only happens when it returns true, so
        // an unknown name never falls into case 0.
        if (CharacterMaps.utk.TryGetValue(name, out index)) {
            switch (index) {
                case 0:
                    return ReadChartNode();
                case 1:
                    return ReadGradientFill();
                case 2:
                    return CreatePlaceholder();
                case 3:
                    return CreateEmptyStyle();
                case 4:
                    return ReadHatchFill();
                case 5:
                    return ReadLazyStyle();
            }
        }
        // Reached when the name has no entry in the table.
        ClosePartAndFlush();
        return null;
    }

    /// <summary>
    /// Reads no keyed values of its own. It wraps the single object that FillSettings resolves from
    /// the current writer position in proxy.Inner.
    /// </summary>
    private LazyStyleProxy ReadLazyStyle() {
        LazyStyleProxy proxy = new LazyStyleProxy();
        proxy.Inner = FillSettings.ResolveAction(writer);
        return proxy;
    }

    /// <summary>
    /// The hatch style is read before the loop. Each loop pass then looks at one nested name and
    /// resolves foreground or background through FillSettings. If a name repeats, the later
    /// resolution overwrites the earlier one.
    /// </summary>
    private HatchBrushStyle ReadHatchFill() {
        HatchBrushStyle hatch = new HatchBrushStyle();
        hatch.Hatch = ReadHatchStyle();
        // The loop runs for as long as writer.ᜁ returns true for the given key.
        while (writer.ᜁ(LanvoDex.Actions.PdfNamedAction.b("㙗㚔㚩㛒㦚㠚㠖㚤㛟㛶㤍㘳", 15))) {
            string name;
            if ((name = writer.ᜎ()) == null) {
                ClosePartAndFlush();
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.b("㙗㚔㚩㛒㦜㝃㛗㦞㜉", 15)) {
                // Foreground and background use the same resolver, so the two differ only by which
                // property receives the result.
                hatch.Foreground = FillSettings.ResolveAction(writer);
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.b("㙗㚔㚩㛒㦗㝋㛖", 15)) {
                hatch.Background = FillSettings.ResolveAction(writer);
            }
            else {
                ClosePartAndFlush();
            }
        }
        return hatch;
    }

    /// <summary>
    /// Returns a fresh object without touching `writer`, so nothing is read for this case.
    /// </summary>
    private EmptyStyle CreateEmptyStyle() {
        return new EmptyStyle();
    }

    /// <summary>
    /// Like CreateEmptyStyle, this makes no call on `writer`.
    /// </summary>
    private FillPlaceholder CreatePlaceholder() {
        return new FillPlaceholder();
    }

    /// <summary>
    /// The flip mode and the rotation flag are read before the nested loop. RotateWithShape
    /// defaults to false when its value is absent.
    /// </summary>
    private GradientFill ReadGradientFill() {
        GradientFill fill = new GradientFill();
        // ReadTileFlipMode falls back to None for a null or unknown value.
        fill.TileFlipMode = ReadTileFlipMode();
        fill.RotateWithShape = writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("㧇㛏㡞㛅", 15), false);
        while (writer.ᜁ(LanvoDex.Actions.PdfNamedAction.b("㙗㚔㚩㛒㦚㠚㠖㚤㛟㛶㤍㘳", 15))) {
            string name;
            if ((name = writer.ᜎ()) == null) {
                ClosePartAndFlush();
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.b("㙗㚔㚩㛒㦗㝋㛖㜈㝏", 15)) {
                // Stops are read into a fresh list each time, so a repeated stops name replaces
                // the earlier list.
                fill.Stops = ReadGradientStops();
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.b("㙗㚔㚩㛒㦗㝋㛖㜉㝓㜔", 15)) {
                // This branch and the next both assign BrushFactory. If both names appear, the one
                // read last decides the brush.
                fill.BrushFactory = ReadFillPath();
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.b("㙗㚔㚩㛒㦗㝋㛖㜉", 15)) {
                fill.BrushFactory = ReadPatternFill();
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.b("㙗㚔㚩㛒㦗㝋㛖", 15)) {
                // Offset receives a new four-sided value from ReadInsets, with each side 0 when
                // absent.
                fill.Offset = ReadInsets();
            }
            else {
                ClosePartAndFlush();
            }
        }
        return fill;
    }

    /// <summary>
    /// The shade type is set before any nested name is read. Inside the loop only one name is
    /// accepted; it passes a four-sided value from ReadInsets to fill.ᜀ, and any other name goes to
    /// ClosePartAndFlush.
    /// </summary>
    private PatternFill ReadPatternFill() {
        PatternFill fill = new PatternFill();
        fill.ᜀ(ReadPathShadeType());
        while (writer.ᜁ(LanvoDex.Actions.PdfNamedAction.b("㙗㚔㚩㛒㦚㠚㠖㚤㛟㛶㤍㘳", 0))) {
            string name;
            // A null name fails the first test and takes the else branch, like an unknown name.
            if ((name = writer.ᜎ()) != null && name == LanvoDex.Actions.PdfNamedAction.b("㙗㚔㚩㛒㦗㝋㛖", 0)) {
                fill.ᜀ(ReadInsets());
            }
            else {
                ClosePartAndFlush();
            }
        }
        return fill;
    }

    /// <summary>
    /// Each side is read separately with a default of 0 and wrapped in BaselineKind, in the order
    /// Bottom, Top, Left, Right. An empty source therefore yields four zero sides.
    /// </summary>
    private sprᾹ ReadInsets() {
        sprᾹ insets = new sprᾹ();
        insets.Bottom = new BaselineKind(writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("㜖㜖㜣㜋", 4), 0d));
        insets.Top = new BaselineKind(writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("㜖㜖㜣㜋", 4), 0d));
        insets.Left = new BaselineKind(writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("㜖㜖㜣㜋", 4), 0d));
        insets.Right = new BaselineKind(writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("㜖㜖㜣㜋", 4), 0d));
        return insets;
    }

    /// <summary>
    /// Maps a keyed string onto DmlPathShadeType by exact, case-sensitive string comparison.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathShadeType ReadPathShadeType() {
        string value;
        // The read falls back to string.Empty. A null result is still checked, and it returns
        // Shape, the same value as the final fallback.
        if ((value = writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("㢉㥰㜁㚞㥍㑸㣸㡝", 13), string.Empty)) == null) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathShadeType.Shape;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("㔸㕔㙲㚣", 13)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathShadeType.Shape;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("㟞㟖㞀㞕", 13)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathShadeType.Circle;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("㫰㬢㧀㧃㧏", 13)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathShadeType.Rectangle;
        }
        // Any value that matches none of the three strings, including the empty fallback, ends
        // here as Shape.
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathShadeType.Shape;
    }

    /// <summary>
    /// Reads an angle that defaults to 0 and is wrapped in Angle, then a flag that defaults to
    /// false. Both are passed to path.ᜀ, with the call chosen by argument type.
    /// </summary>
    private FillPath ReadFillPath() {
        FillPath path = new FillPath();
        path.ᜀ(new Angle(writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("䵃䶮津佟在", 8), 0d)));
        path.ᜀ(writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("䵃䶮津佟在", 8), false));
        return path;
    }

    /// <summary>
    /// Collects stops in order of appearance into an untyped ArrayList. Each element is a
    /// GradientColor, and an input with no stop names yields an empty list rather than null.
    /// </summary>
    private System.Collections.ArrayList ReadGradientStops() {
        System.Collections.ArrayList stops = new System.Collections.ArrayList();
        while (writer.ᜁ(LanvoDex.Actions.PdfNamedAction.b("㯜䱄直伎刅", 19))) {
            string name;
            // Only the one stop name is accepted. Anything else, or a null name, goes to
            // ClosePartAndFlush and adds nothing to the list.
            if ((name = writer.ᜎ()) != null && name == LanvoDex.Actions.PdfNamedAction.b("㯜䱄直伎刅", 19)) {
                stops.Add(ReadGradientStop());
            }
            else {
                ClosePartAndFlush();
            }
        }
        return stops;
    }

    /// <summary>
    /// The stop's numeric value defaults to 0 and is wrapped in BaselineKind before its colour is
    /// resolved. The order matters because both calls read from the same writer.
    /// </summary>
    private GradientColor ReadGradientStop() {
        GradientColor stop = new GradientColor();
        stop.ᜀ(new BaselineKind(writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("㿜㾈㻅㻃㻕刟㬤㡫史㣐", 16), 0d)));
        // The colour comes from FillSettings, the same resolver used for hatch colours.
        stop.ᜀ(FillSettings.ResolveAction(writer));
        return stop;
    }

    /// <summary>
    /// Compares the value against four strings in turn. Horizontal, HorizontalAndVertical and
    /// Vertical each have one match, while None is returned for its own string, for null and for
    /// anything unmatched.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode ReadTileFlipMode() {
        string value;
        if ((value = writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("䤰䚰䄸䅋享䲀䬯䕝䞓足", 1), string.Empty)) == null) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode.None;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("䦸䮶刴䡙刍势尕䂣", 1)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode.Horizontal;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("䱓䰅凘䲶䵹刈堢过䧍䬱ται", 1)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode.HorizontalAndVertical;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("䪤䫲䪕䪁刨䵴䲈䬏䪷凹", 1)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode.None;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("㡘㢉㢡㧫㛂㛊㞹㙱㧿㣸㟁㠂", 1)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode.Vertical;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode.None;
    }

    /// <summary>
    /// Reads two keyed values first, then loops over nested names. The four known names dispatch to
    /// fill style, insets, transparency and tile readers, each result going to node.ᜀ. Transparency
    /// and tile results are both cast to ColorEffect, so they go through the same overload.
    /// </summary>
    private ChartNode ReadChartNode() {
        ChartNode node = new ChartNode();
        // The number is read with a default of 0, cast to int and then to uint. In an unchecked
        // context a negative value wraps, so -1 becomes 4294967295, while 0 stays 0.
        node.ᜀ((uint)((int)writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("㚘㞖㕸㛓㞛㗔", 12), 0)));
        node.ᜀ(writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("㚘㞖㕸㛓㞛㗔", 12), false));
        while (writer.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 12))) {
            string name;
            if ((name = writer.ᜎ()) == null) {
                ClosePartAndFlush();
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.b("㚭㜯㛍㛔刦期䧚䤭䧥䧺", 12)) {
                node.ᜀ(ReadFillStyle());
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.b("", 12)) {
                node.ᜀ(ReadInsets());
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.b("㙚㛔㚲㚻", 12)) {
                node.ᜀ((ColorEffect)ReadTransparency());
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.b("某㙊㙛㙶㛶㛽㝥外㜲㜝㚿", 12)) {
                node.ᜀ((ColorEffect)ReadTile());
            }
            else {
                ClosePartAndFlush();
            }
        }
        return node;
    }

    /// <summary>
    /// Reads alignment and flip mode, then four numbers. The first two default to 1 and are wrapped
    /// in BaselineKind, and the last two default to 0 and are passed as raw doubles. The ᜀ and ᜁ
    /// setters are chosen by name and argument type, so the order of these calls decides which
    /// value lands where.
    /// </summary>
    private spr᪲ ReadTile() {
        spr᪲ tile = new spr᪲();
        tile.ᜀ(ReadAlignment());
        tile.ᜀ(ReadTileFlipMode());
        // A missing value here gives 1 rather than 0, unlike the offsets two lines below.
        tile.ᜀ(new BaselineKind(writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("䡜䣎䧆㜈㚐《㡹", 5), 1d)));
        tile.ᜁ(new BaselineKind(writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("䡜䣎䧆㜈㚐《㡹", 5), 1d)));
        tile.ᜁ(writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("䡜䣎䧆㜈㚐《㡹", 5), 0d));
        tile.ᜀ(writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("䡜䣎䧆㜈㚐《㡹", 5), 0d));
        return tile;
    }

    /// <summary>
    /// Maps a string to one of nine DmlRectangleAlignment values through a static table of indices
    /// 0 to 8. Null and unmatched values both give TopLeft.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment ReadAlignment() {
        string value;
        if ((value = writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("屦壦塜压庆孪䙁㔫㦼讟∌慵㈶䨲", 16), string.Empty)) == null) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.TopLeft;
        }
        // Built once and kept in the static CharacterMaps.utl for all later calls and instances.
        if (CharacterMaps.utl == null) {
            CharacterMaps.utl = new System.Collections.Generic.Dictionary<string, int>(9)
            {
                { LanvoDex.Actions.PdfNamedAction.b("屦壦塜压庆孪䙁㔫㦼讟∌慵㈶䨲", 16), 0 },
                { LanvoDex.Actions.PdfNamedAction.b("屦壦塜压庆孪䙁㔫㦼讟∌慵㈶䨲", 16), 1 },
                { LanvoDex.Actions.PdfNamedAction.b("屦壦塜压庆孪䙁㔫㦼讟∌慵㈶䨲", 16), 2 },
                { LanvoDex.Actions.PdfNamedAction.b("屦壦塜压庆孪䙁㔫㦼讟∌慵㈶䨲", 16), 3 },
                { LanvoDex.Actions.PdfNamedAction.b("屦壦塜压庆孪䙁㔫㦼讟∌慵㈶䨲", 16), 4 },
                { LanvoDex.Actions.PdfNamedAction.b("屦壦塜压庆孪䙁㔫㦼讟∌慵㈶䨲", 16), 5 },
                { LanvoDex.Actions.PdfNamedAction.b("屦壦塜压庆孪䙁㔫㦼讟∌慵㈶䨲", 16), 6 },
                { LanvoDex.Actions.PdfNamedAction.b("屦壦塜压庆孪䙁㔫㦼讟∌慵㈶䨲", 16), 7 },
                { LanvoDex.Actions.PdfNamedAction.b("屦壦塜压庆孪䙁㔫㦼讟∌慵㈶䨲", 16), 8 }
            };
        }
        // The index order follows the reading order of a 3 by 3 grid: top row first, then middle,
        // then bottom, each from left to right.
        if (CharacterMaps.utl.TryGetValue(value, out int num)) {
            switch (num) {
                case 0:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.TopLeft;
                case 1:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Top;
                case 2:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.TopRight;
                case 3:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Left;
                case 4:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Center;
                case 5:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Right;
                case 6:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.BottomLeft;
                case 7:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom;
                case 8:
                    return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.BottomRight;
            }
        }
        // Reached when the value is not in the table.
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.TopLeft;
    }

    /// <summary>
    /// Starts with an empty effect and passes each matching nested name's four-sided value to
    /// effect.ᜀ. Other names go to ClosePartAndFlush.
    /// </summary>
    private TransparencyEffect ReadTransparency() {
        TransparencyEffect effect = new TransparencyEffect();
        while (writer.ᜁ(LanvoDex.Actions.PdfNamedAction.b("㢴㣨㩘㪃", 8))) {
            string name;
            if ((name = writer.ᜎ()) != null && name == LanvoDex.Actions.PdfNamedAction.b("㙗㚔㚩㛒", 8)) {
                effect.ᜀ(ReadInsets());
            }
            else {
                ClosePartAndFlush();
            }
        }
        return effect;
    }

    /// <summary>
    /// The compression state is read first, then two strings that default to empty and are passed
    /// to ᜁ and then ᜀ by argument type, and finally the list of colour choices. Each step reads
    /// from the same writer, so the order must stay as it is.
    /// </summary>
    private FillStyle ReadFillStyle() {
        FillStyle style = new FillStyle();
        style.ᜀ(ReadCompressionState());
        style.ᜁ(writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("㚄㜜㟒㚵㥻㙚㛥", 17), string.Empty));
        style.ᜀ(writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("㚄㜜㟒㚵㥻㙚㛥", 17), string.Empty));
        style.ᜀ(ReadColorChoices());
        return style;
    }

    /// <summary>
    /// The loop key is the name read once before the loop, not a fixed string, so the loop keeps
    /// running while writer.ᜁ accepts that same name.
    /// </summary>
    private System.Collections.ArrayList ReadColorChoices() {
        System.Collections.ArrayList choices = new System.Collections.ArrayList();
        string name = writer.ᜎ();
        while (writer.ᜁ(name)) {
            // Each pass hands the writer to TileSettings. A null result is skipped, so the list
            // holds only non-null ColorChoice objects and may be empty.
            ColorChoice choice = TileSettings.ᜀ(writer);
            if (choice != null) {
                choices.Add(choice);
            }
        }
        return choices;
    }

    /// <summary>
    /// Five strings map to Screen, Email, Print, HighQualityPrint and None. Null and any unmatched
    /// value give Email, so Email is the default rather than None.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlCompressionState ReadCompressionState() {
        string value;
        if ((value = writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("䄩䋉廈䆔䅭䥠䃬䅧䙛䢀", 14), string.Empty)) == null) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlCompressionState.Email;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("䩲刁䰟嵋偐", 14)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlCompressionState.Screen;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("䴿䗕㭇㼀䖗", 14)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlCompressionState.Email;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("婴变襹匧㞮㝡瑡掫䱿㖾", 14)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlCompressionState.Print;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("卂䍔㍆㑥㻼㬀㑻䞆䱝䣩㿇卝", 14)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlCompressionState.HighQualityPrint;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("䝿䑂䣈䣑㯱㠅䚇㯣㢩㮔㟧䥄䅈", 14)) {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlCompressionState.None;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlCompressionState.Email;
    }

    /// <summary>
    /// Maps a string to a System.Drawing HatchStyle through a static table of 54 indices. A null or
    /// unmatched value gives Horizontal.
    /// </summary>
    private System.Drawing.Drawing2D.HatchStyle ReadHatchStyle() {
        string value;
        if ((value = writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), string.Empty)) == null) {
            return System.Drawing.Drawing2D.HatchStyle.Horizontal;
        }
        int num;
        // The table is built on first use and kept in CharacterMaps.utm, shared by every instance.
        if (CharacterMaps.utm == null) {
            CharacterMaps.utm = new System.Collections.Generic.Dictionary<string, int>(54)
            {
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 0 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 1 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 2 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 3 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 4 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 5 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 6 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 7 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 8 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 9 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 10 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 11 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 12 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 13 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 14 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 15 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 16 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 17 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 18 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 19 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 20 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 21 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 22 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 23 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 24 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 25 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 26 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 27 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 28 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 29 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 30 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 31 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 32 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 33 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 34 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 35 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 36 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 37 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 38 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 39 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 40 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 41 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 42 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 43 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 44 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 45 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 46 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 47 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 48 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 49 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 50 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 51 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 52 },
                { LanvoDex.Actions.PdfNamedAction.b("㕶㙎㜨㗝㕦㔰㱊㚥㥿㝤㛾", 11), 53 }
            };
        }
        // Indices 0 to 11 select the percent patterns in ascending order. Higher indices go
        // through the line, diagonal, grid and decorative styles in the order of the switch below.
        if (CharacterMaps.utm.TryGetValue(value, out num)) {
            switch (num) {
                case 0:
                    return System.Drawing.Drawing2D.HatchStyle.Percent05;
                case 1:
                    return System.Drawing.Drawing2D.HatchStyle.Percent10;
                case 2:
                    return System.Drawing.Drawing2D.HatchStyle.Percent20;
                case 3:
                    return System.Drawing.Drawing2D.HatchStyle.Percent25;
                case 4:
                    return System.Drawing.Drawing2D.HatchStyle.Percent30;
                case 5:
                    return System.Drawing.Drawing2D.HatchStyle.Percent40;
                case 6:
                    return System.Drawing.Drawing2D.HatchStyle.Percent50;
                case 7:
                    return System.Drawing.Drawing2D.HatchStyle.Percent60;
                case 8:
                    return System.Drawing.Drawing2D.HatchStyle.Percent70;
                case 9:
                    return System.Drawing.Drawing2D.HatchStyle.Percent75;
                case 10:
                    return System.Drawing.Drawing2D.HatchStyle.Percent80;
                case 11:
                    return System.Drawing.Drawing2D.HatchStyle.Percent90;
                case 12:
                    return System.Drawing.Drawing2D.HatchStyle.Horizontal;
                case 13:
                    return System.Drawing.Drawing2D.HatchStyle.Vertical;
                case 14:
                    return System.Drawing.Drawing2D.HatchStyle.LightHorizontal;
                case 15:
                    return System.Drawing.Drawing2D.HatchStyle.LightVertical;
                case 16:
                    return System.Drawing.Drawing2D.HatchStyle.DarkHorizontal;
                case 17:
                    return System.Drawing.Drawing2D.HatchStyle.DarkVertical;
                case 18:
                    return System.Drawing.Drawing2D.HatchStyle.NarrowHorizontal;
                case 19:
                    return System.Drawing.Drawing2D.HatchStyle.NarrowVertical;
                case 20:
                    return System.Drawing.Drawing2D.HatchStyle.DashedHorizontal;
                case 21:
                    return System.Drawing.Drawing2D.HatchStyle.DashedVertical;
                case 22:
                    return System.Drawing.Drawing2D.HatchStyle.Cross;
                case 23:
                    return System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal;
                case 24:
                    return System.Drawing.Drawing2D.HatchStyle.ForwardDiagonal;
                case 25:
                    return System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal;
                case 26:
                    return System.Drawing.Drawing2D.HatchStyle.LightUpwardDiagonal;
                case 27:
                    return System.Drawing.Drawing2D.HatchStyle.DarkDownwardDiagonal;
                case 28:
                    return System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal;
                case 29:
                    return System.Drawing.Drawing2D.HatchStyle.WideDownwardDiagonal;
                case 30:
                    return System.Drawing.Drawing2D.HatchStyle.WideUpwardDiagonal;
                case 31:
                    return System.Drawing.Drawing2D.HatchStyle.DashedDownwardDiagonal;
                case 32:
                    return System.Drawing.Drawing2D.HatchStyle.DashedUpwardDiagonal;
                case 33:
                    return System.Drawing.Drawing2D.HatchStyle.DiagonalCross;
                case 34:
                    return System.Drawing.Drawing2D.HatchStyle.SmallCheckerBoard;
                case 35:
                    return System.Drawing.Drawing2D.HatchStyle.LargeCheckerBoard;
                case 36:
                    return System.Drawing.Drawing2D.HatchStyle.SmallGrid;
                case 37:
                    return System.Drawing.Drawing2D.HatchStyle.Cross;
                case 38:
                    return System.Drawing.Drawing2D.HatchStyle.DottedGrid;
                case 39:
                    return System.Drawing.Drawing2D.HatchStyle.SmallConfetti;
                case 40:
                    return System.Drawing.Drawing2D.HatchStyle.LargeConfetti;
                case 41:
                    return System.Drawing.Drawing2D.HatchStyle.HorizontalBrick;
                case 42:
                    return System.Drawing.Drawing2D.HatchStyle.DiagonalBrick;
                case 43:
                    return System.Drawing.Drawing2D.HatchStyle.SolidDiamond;
                case 44:
                    return System.Drawing.Drawing2D.HatchStyle.OutlinedDiamond;
                case 45:
                    return System.Drawing.Drawing2D.HatchStyle.DottedDiamond;
                case 46:
                    return System.Drawing.Drawing2D.HatchStyle.Plaid;
                case 47:
                    return System.Drawing.Drawing2D.HatchStyle.Sphere;
                case 48:
                    return System.Drawing.Drawing2D.HatchStyle.Weave;
                case 49:
                    return System.Drawing.Drawing2D.HatchStyle.Divot;
                case 50:
                    return System.Drawing.Drawing2D.HatchStyle.Shingle;
                case 51:
                    return System.Drawing.Drawing2D.HatchStyle.Wave;
                case 52:
                    return System.Drawing.Drawing2D.HatchStyle.Trellis;
                case 53:
                    return System.Drawing.Drawing2D.HatchStyle.ZigZag;
            }
        }
        // Reached when the value has no entry in the table; this matches the null case above.
        return System.Drawing.Drawing2D.HatchStyle.Horizontal;
    }
}
