/*
 * Writes picture, line and text-wrapping settings as XML through the shared xmlWriter, one element
 * per Write method. Each Write method opens an element, adds attributes only for values that are
 * set or present, and closes the element with WriteEndElement. Each call therefore leaves the
 * writer at the nesting depth it started at, so callers can invoke the methods one after another.
 * Attribute values come from the Convert methods, which map enum members to fixed strings, or from
 * numbers that are scaled and then formatted with ToString. Element names, namespaces and fixed
 * values all come from ClipboardData.b, called with a key set per method.
 */
using System;
using System.Drawing;

internal partial class DocumentXmlWriter : IDisposable {
    /// <summary>
    /// Writes one picture element. A crop attribute appears only when that crop is non-zero, and
    /// the chromakey attribute only when the chromakey color is not empty.
    /// </summary>
    private void WritePicture(string relationId, WelriTec.Fields.DocPicture picture, bool isOleObject) {
        int key = 9;
        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("®ӑѼðԤզӏӖ", key), Spire.CompoundFile.Doc.ClipboardData.b("Öúå÷ù", key));
        // A null or empty relationId leaves this attribute out entirely instead of writing an
        // empty value.
        if (!string.IsNullOrEmpty(relationId)) {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("Ջվղ", key), Spire.CompoundFile.Doc.ClipboardData.b("ࠤࠏࠎ࠘", key), relationId);
        }

        // For OLE objects this attribute is written with an empty value and picture.Title is
        // ignored. Otherwise the title is written whenever it is non-null, so an empty title still
        // produces the attribute.
        if (isOleObject) {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ԽԿ", key), Spire.CompoundFile.Doc.ClipboardData.b("ԤրնիժԱ", key), "");
        } else if (picture.Title != null) {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ԽԿ", key), Spire.CompoundFile.Doc.ClipboardData.b("§ԮԻԲ", key), picture.Title);
        }

        // A crop of exactly zero is skipped. Any other value, including a negative one, is
        // multiplied by 65536 and given a suffix, so 0.25 becomes 16384. The top, left and right
        // crops below follow the same rule.
        if (picture.CropFromBottom != 0f) {
            float bottom = picture.CropFromBottom * 65536f;
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ոћRѱҏҍҬԳүӡӒҞӐӕс", key), bottom.ToString() + Spire.CompoundFile.Doc.ClipboardData.b("ø", key));
        }

        if (picture.CropFromTop != 0f) {
            float top = picture.CropFromTop * 65536f;
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("àÏ֊ՏՆÑòżłìö", key), top.ToString() + Spire.CompoundFile.Doc.ClipboardData.b("?", key));
        }

        if (picture.CropFromLeft != 0f) {
            float left = picture.CropFromLeft * 65536f;
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ñäøէէռՏƬħëâ", key), left.ToString() + Spire.CompoundFile.Doc.ClipboardData.b("ý", key));
        }

        if (picture.CropFromRight != 0f) {
            float right = picture.CropFromRight * 65536f;
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ԿԾȆӅԾһȃȆӅԾ", key), right.ToString() + Spire.CompoundFile.Doc.ClipboardData.b("î", key));
        }

        // Color.IsEmpty is true only for a Color that was never set, so a chromakey that was set
        // to black is still written.
        Color chromakey = picture.Chromakey;
        if (!chromakey.IsEmpty) {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ԻԿ", key), Spire.CompoundFile.Doc.ClipboardData.b("ԾԿԻտԿӿԾ", key) + ColorToHex(picture.Chromakey));
        }

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes one element for a node's line formatting, reading every value through
    /// node.vnn().lol(). Each numbered property is written only when tuj() contains its key. A node
    /// with no entries therefore produces an element that carries, at most, the attributes gated by
    /// tug().
    /// </summary>
    private void WriteLineOptions(FieldSeparatorNode node) {
        uint value;
        Color color;
        double weight;
        int key = 6;
        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("ћԫĤ͸Խ߄", key), Spire.CompoundFile.Doc.ClipboardData.b("ԬԿԾԾ", key));
        // The three attribute checks below run only when tug().dxv() is true. When it is false,
        // none of them is written, whatever dyf, dye, dxw, dyi and dym return.
        if (node.vnn().lol().tug().dxv()) {
            // Exactly one of these two attributes is written: the first only when both dyf() and
            // dye() hold, and the second in every other case.
            if (node.vnn().lol().tug().dyf() && node.vnn().lol().tug().dye()) {
                xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ԝըצ", key), Spire.CompoundFile.Doc.ClipboardData.b("ԯ", key));
            } else {
                xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ԜԞ", key), Spire.CompoundFile.Doc.ClipboardData.b("Ԣէր", key));
            }

            if (node.vnn().lol().tug().dxw()) {
                xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ԏԝԲ", key), Spire.CompoundFile.Doc.ClipboardData.b("Ԩթ", key));
            }

            if (node.vnn().lol().tug().dyi() && node.vnn().lol().tug().dym()) {
                xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ӘӐӍ۱ӔӉ۸ӒӘӏӋۮӚӓ", key), Spire.CompoundFile.Doc.ClipboardData.b("Ԩթ", key));
            }
        }

        // The raw uint stored under 448 is turned into a Color by IndexedColor.FromUint.
        // ColorToHex then renders it, and the result is appended to a fixed prefix.
        if (node.vnn().lol().tuj().ContainsKey(448)) {
            color = IndexedColor.FromUint(node.vnn().lol().tuk(448));
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ӘӐӍ۱ӔӉһـըԤۿԨԯ", key), Spire.CompoundFile.Doc.ClipboardData.b("ԬԾՒԯէԩԮԿէրԿԿՔ", key) + ColorToHex(color));
        }

        // The stored integer is written unscaled with a suffix, unlike the value under 459 further
        // down, which is divided first.
        if (node.vnn().lol().tuj().ContainsKey(449)) {
            value = node.vnn().lol().tuk(449);
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ԙԛ", key), value.ToString() + Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        // Each enum conversion casts the stored uint through int. A value that matches no case
        // falls back to that converter's default string.
        if (node.vnn().lol().tuj().ContainsKey(462)) {
            value = node.vnn().lol().tuk(462);
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ӑӏӉ٭ӏ٫ӐӚ", key), ConvertLineDashing((WelriTec.LineDashing)(int)value));
        }

        if (node.vnn().lol().tuj().ContainsKey(470)) {
            value = node.vnn().lol().tuk(470);
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ӝӑфդӏӐӋӐӓ", key), ConvertLineJoin((WelriTec.Core.DataStreamParser.Escher.LineJoin)(int)value));
            // The value under 460 is written only when the join value just read is 1 and key 460
            // is present. This line overwrites value, so no later code can rely on it still
            // holding the join value.
            if (value == 1u && node.vnn().lol().tuj().ContainsKey(460)) {
                value = node.vnn().lol().tuk(460);
                xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ԑԟԍû", key), value.ToString() + Spire.CompoundFile.Doc.ClipboardData.b("", key));
            }
        }

        if (node.vnn().lol().tuj().ContainsKey(461)) {
            value = node.vnn().lol().tuk(461);
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ӝئ֑ћԙӓԖӔ", key), ConvertLineStyle((WelriTec.Documents.TextBoxLineStyle)(int)value));
        }

        if (node.vnn().lol().tuj().ContainsKey(471)) {
            value = node.vnn().lol().tuk(471);
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ԪԬ", key), ConvertLineCap((WelriTec.Core.DataStreamParser.Escher.LineCap)(int)value));
        }

        if (node.vnn().lol().tuj().ContainsKey(459)) {
            value = node.vnn().lol().tuk(459);
            // The stored integer is divided by 12700 and rounded to two decimals, so 25400 gives 2
            // and 19050 gives 1.5.
            weight = Math.Round(value / 12700d, 2);
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ԙԛ", key), weight.ToString() + Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        // Keys 464, 466 and 467, and later 465, 468 and 469, go through the same three converters,
        // each group in that order.
        if (node.vnn().lol().tuj().ContainsKey(464)) {
            value = node.vnn().lol().tuk(464);
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ӘӐӍۻӒӚ۱ӕӋӄӟٵӋ", key), ConvertLineEnd((WelriTec.Core.DataStreamParser.Escher.LineEnd)(int)value));
        }

        if (node.vnn().lol().tuj().ContainsKey(466)) {
            value = node.vnn().lol().tuk(466);
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ԑԟԍ׳ԕԧ", key), ConvertLineEndWidth((WelriTec.Core.DataStreamParser.Escher.LineEndWidth)(int)value));
        }

        if (node.vnn().lol().tuj().ContainsKey(467)) {
            value = node.vnn().lol().tuk(467);
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ӔӒӏӑӑտوӗӍӐӍӋӐ", key), ConvertLineEndLength((WelriTec.Core.DataStreamParser.Escher.LineEndLength)(int)value));
        }

        if (node.vnn().lol().tuj().ContainsKey(465)) {
            value = node.vnn().lol().tuk(465);
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ӘӐӍۻӒӚ۱ӕӋӄӟٵӋ", key), ConvertLineEnd((WelriTec.Core.DataStreamParser.Escher.LineEnd)(int)value));
        }

        if (node.vnn().lol().tuj().ContainsKey(468)) {
            value = node.vnn().lol().tuk(468);
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ԑԟԍ׳ԕԧ", key), ConvertLineEndWidth((WelriTec.Core.DataStreamParser.Escher.LineEndWidth)(int)value));
        }

        if (node.vnn().lol().tuj().ContainsKey(469)) {
            value = node.vnn().lol().tuk(469);
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ӔӒӏӑӑտٯӚӦӞӗӛӵӋ", key), ConvertLineEndLength((WelriTec.Core.DataStreamParser.Escher.LineEndLength)(int)value));
        }

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Maps four line styles to fixed strings. Every other member, including a value cast from an
    /// unknown number, returns the default string.
    /// </summary>
    private string ConvertLineStyle(WelriTec.Documents.TextBoxLineStyle lineStyle) {
        int key = 13;
        switch (lineStyle) {
        case WelriTec.Documents.TextBoxLineStyle.Double:
            return Spire.CompoundFile.Doc.ClipboardData.b("ԹԽր", key);
        case WelriTec.Documents.TextBoxLineStyle.ThickThin:
            return Spire.CompoundFile.Doc.ClipboardData.b("ԲԽ", key);
        case WelriTec.Documents.TextBoxLineStyle.ThinThick:
            return Spire.CompoundFile.Doc.ClipboardData.b("ԮԽ", key);
        case WelriTec.Documents.TextBoxLineStyle.Triple:
            return Spire.CompoundFile.Doc.ClipboardData.b("ԮԽ", key);
        default:
            return Spire.CompoundFile.Doc.ClipboardData.b("ԬԾԿտ", key);
        }
    }

    /// <summary>
    /// Most cases map two members onto one string. LongDashGEL and DashDotGEL each have their own
    /// string, and every unlisted member returns the default.
    /// </summary>
    private string ConvertLineDashing(WelriTec.LineDashing dashing) {
        int key = 16;
        switch (dashing) {
        case WelriTec.LineDashing.Dash:
        case WelriTec.LineDashing.DashGEL:
            return Spire.CompoundFile.Doc.ClipboardData.b("өӟդӤӧ", key);
        case WelriTec.LineDashing.Dot:
        case WelriTec.LineDashing.DotGEL:
            return Spire.CompoundFile.Doc.ClipboardData.b("ӁӋԭѷӄӐԱӎ", key);
        case WelriTec.LineDashing.DashDot:
        case WelriTec.LineDashing.LongDashDotGEL:
            return Spire.CompoundFile.Doc.ClipboardData.b("өӈէҪղҊ", key);
        case WelriTec.LineDashing.DashDotDot:
        case WelriTec.LineDashing.LongDashDotDotGEL:
            return Spire.CompoundFile.Doc.ClipboardData.b("өӈղҊҤԯխԥխմկխբӅղҊ", key);
        case WelriTec.LineDashing.LongDashGEL:
            return Spire.CompoundFile.Doc.ClipboardData.b("ԟԷէէԽִֺٝ", key);
        case WelriTec.LineDashing.DashDotGEL:
            return Spire.CompoundFile.Doc.ClipboardData.b("Ӎӑ֮ۆֻۀղҊӅӋ", key);
        default:
            return Spire.CompoundFile.Doc.ClipboardData.b("ҧҥӃӇҨծխթħӆӂԮԠӏӈӉӃԮԨԡ", key);
        }
    }

    /// <summary>
    /// InFrontOfText and Behind return before anything is written, so for those styles the caller
    /// gets no wrap element at all.
    /// </summary>
    private void WriteWrapping(WelriTec.Documents.TextWrappingStyle wrappingStyle, WelriTec.Documents.TextWrappingType wrappingType) {
        int key = 13;
        if (wrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText || wrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind) {
            return;
        }

        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("ԳԿ", key), Spire.CompoundFile.Doc.ClipboardData.b("Ԕրնիժ", key));
        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("Դիիէխէխե", key), ConvertWrappingStyle(wrappingStyle));
        // Both leaves this attribute out, so this method never calls ConvertWrappingType with
        // Both.
        if (wrappingType != WelriTec.Documents.TextWrappingType.Both) {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("ԴիիՏԿէԼըէݾ", key), ConvertWrappingType(wrappingType));
        }

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// TopAndBottom, Square, Tight and Through have their own strings. Any other style, including
    /// the two that WriteWrapping returns early for, gets the default.
    /// </summary>
    private string ConvertWrappingStyle(WelriTec.Documents.TextWrappingStyle wrappingStyle) {
        int key = 10;
        switch (wrappingStyle) {
        case WelriTec.Documents.TextWrappingStyle.TopAndBottom:
            return Spire.CompoundFile.Doc.ClipboardData.b("ԴիիԷԿՏԱկրԿԿ", key);
        case WelriTec.Documents.TextWrappingStyle.Square:
            return Spire.CompoundFile.Doc.ClipboardData.b("ԻԼԲիիրԱԿԿ", key);
        case WelriTec.Documents.TextWrappingStyle.Tight:
            return Spire.CompoundFile.Doc.ClipboardData.b("ՑՋԿһԱԿԿ", key);
        case WelriTec.Documents.TextWrappingStyle.Through:
            return Spire.CompoundFile.Doc.ClipboardData.b("ԿԼԿһԱԿԿ", key);
        default:
            return Spire.CompoundFile.Doc.ClipboardData.b("ԿԼԿշԼՀԿԿ", key);
        }
    }

    /// <summary>
    /// Left, Right and Largest map to fixed strings. The default covers Both and any other member.
    /// </summary>
    private string ConvertWrappingType(WelriTec.Documents.TextWrappingType wrappingType) {
        int key = 0;
        switch (wrappingType) {
        case WelriTec.Documents.TextWrappingType.Left:
            return Spire.CompoundFile.Doc.ClipboardData.b("Иպպչ", key);
        case WelriTec.Documents.TextWrappingType.Right:
            return Spire.CompoundFile.Doc.ClipboardData.b("!к", key);
        case WelriTec.Documents.TextWrappingType.Largest:
            return Spire.CompoundFile.Doc.ClipboardData.b("ģ", key);
        default:
            return Spire.CompoundFile.Doc.ClipboardData.b("", key);
        }
    }

    /// <summary>
    /// Takes the same wrapping types as ConvertWrappingType but maps them to a different set of
    /// strings, with its own default for unlisted members.
    /// </summary>
    private string ConvertWrappingSide(WelriTec.Documents.TextWrappingType wrappingType) {
        int key = 9;
        switch (wrappingType) {
        case WelriTec.Documents.TextWrappingType.Left:
            return Spire.CompoundFile.Doc.ClipboardData.b("ԹһկեսՌ", key);
        case WelriTec.Documents.TextWrappingType.Right:
            return Spire.CompoundFile.Doc.ClipboardData.b("ԶԷթյՌ", key);
        case WelriTec.Documents.TextWrappingType.Largest:
            return Spire.CompoundFile.Doc.ClipboardData.b("զըկփցըձՌ", key);
        default:
            return Spire.CompoundFile.Doc.ClipboardData.b("ԱԲիիրԱԿԿ", key);
        }
    }
}
