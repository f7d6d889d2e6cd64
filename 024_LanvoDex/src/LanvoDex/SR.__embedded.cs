/*
 * Reads a style element from an XML reader, builds a shape style from the parts it points to, and
 * links the text of line and fill references to a shape that carries a font and a color. ReadStyle
 * takes a part name from the element's children. LoadStyleFromPart loads that part and follows an
 * attribute on its root to a second part. LoadStyle parses the second part with a new reader
 * installed through PushReader, so the later Reader and CurrentReader calls read from it. Line,
 * fill and effect entries are added to the style, and line and fill text gets parent formatting
 * from CreateTextShape. Two lazy fields keep the reference reader and the default shape for reuse
 * across calls.
 */
using System.Xml;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

namespace LanvoDex
{
    internal class SR_装饰线格式渲染 : SR_图形渲染
    {
        /// <summary>
        /// Brightness above this value chooses the first preset contrast color in CreateTextShape,
        /// and anything at or below it chooses the second.
        /// </summary>
        private const float BrightnessThreshold = 0.238f;
        /// <summary>
        /// Created on first use by GetStyleReferences and then reused for every line, fill and
        /// effect reference that this renderer reads.
        /// </summary>
        private TW_装饰线引用样式 styleReferences;
        /// <summary>
        /// Built once by GetDefaultShape and shared as the text shape, or as the parent of a text
        /// shape, for every styled text body.
        /// </summary>
        private SR_图形 defaultShape;

        public SR_装饰线格式渲染(SR_渲染 A_0)
            : base(A_0)
        { 
        }

        private TW_装饰线引用样式 GetStyleReferences()
        {
            if (styleReferences == null)
            {
                styleReferences = new TW_装饰线引用样式(GetDocument());
            }

            return styleReferences;
        }

        private SR_图形 GetDefaultShape()
        {
            if (defaultShape == null)
            {
                defaultShape = new SR_图形();
                defaultShape.SetTextProperties(new SR_文本属性());
                // The font comes from the theme's minor ASCII font, and the check below replaces
                // it with a fixed name when the theme gives no text.
                defaultShape.GetTextProperties().SetFontName(GetDocument().GetTheme().GetFont(ThemeFont.MinorAscii));

                if (!SR_字符串工具.HasText(defaultShape.GetTextProperties().GetFontName()))
                {
                    defaultShape.GetTextProperties().SetFontName(PdfNamedAction.DecryptString("", 19));
                }

                defaultShape.SetColor(new TW_方案颜色(GetDocument().GetTheme().GetColor(ThemeColor.Text1)));
            }

            return defaultShape;
        }

        /// <summary>
        /// Returns null unless the reader is on the expected element, and also when no usable part
        /// name is found.
        /// </summary>
        internal SR_图形样式 ReadStyle(RW_Xml读取器 A_0)
        {
            if (A_0.GetLocalName() != PdfNamedAction.DecryptString("", 8))
            {
                return null;
            }

            string partName = null;
            // Each matched child is read so the reader moves past it, but only the value from the
            // second branch is kept as the part name.
            while (A_0.ReadChild())
            {
                string name = A_0.GetLocalName();
                if (name == null)
                {
                    continue;
                }

                if (name == PdfNamedAction.DecryptString("", 8))
                {
                    A_0.ReadString();
                }
                else if (name == PdfNamedAction.DecryptString("", 8))
                {
                    partName = A_0.ReadString();
                }
                else if (name == PdfNamedAction.DecryptString("", 8))
                {
                    A_0.ReadString();
                }
                else if (name == PdfNamedAction.DecryptString("", 8))
                {
                    A_0.ReadString();
                }
            }

            return LoadStyleFromPart(partName);
        }

        /// <summary>
        /// Loads the named part, then reads an attribute from its root element that names the part
        /// holding the actual style.
        /// </summary>
        private SR_图形样式 LoadStyleFromPart(string A_0)
        {
            if (!SR_字符串工具.HasText(A_0))
            {
                return null;
            }

            XmlDocument xmlDocument = LoadXml(A_0);
            if (xmlDocument == null)
            {
                return null;
            }

            string text = null;
            XmlAttribute xmlAttribute = (XmlAttribute)SR_Xml工具.SelectNode(xmlDocument.DocumentElement, PdfNamedAction.DecryptString("", 17), null);
            if (xmlAttribute != null)
            {
                text = xmlAttribute.Value;
            }

            return LoadStyle(text);
        }

        /// <summary>
        /// A null or empty name, or a part that fails to load, gives null; otherwise the part's
        /// outer XML is read again through a new reader.
        /// </summary>
        private SR_图形样式 LoadStyle(string A_0)
        {
            XmlDocument xmlDocument = LoadXml(A_0);
            if (xmlDocument == null)
            {
                return null;
            }

            RW_Xml读取器 reader = new RW_Xml读取器(SR_Xml工具.GetOuterXml(xmlDocument), null);
            PushReader(reader);
            if (Reader.GetLocalName() != PdfNamedAction.DecryptString("", 0))
            {
                return null;
            }

            SR_图形样式 style = new SR_图形样式();
            while (Reader.ReadChildOf(PdfNamedAction.DecryptString("", 0)))
            {
                string text = Reader.GetLocalName();
                if (text != null && text == PdfNamedAction.DecryptString("", 0))
                {
                    ReadStyleEntries(style);
                    continue;
                }

                SkipElement();
            }

            return style;
        }

        private void ReadStyleEntries(SR_图形样式 A_0)
        {
            // Child names that are null or not recognised go to ReadUnknownElement, while the last
            // matched pair is skipped without being read.
            while (Reader.ReadChildOf(PdfNamedAction.DecryptString("", 6)))
            {
                string name = Reader.GetLocalName();
                if (name == null)
                {
                    ReadUnknownElement();
                    continue;
                }

                if (name == PdfNamedAction.DecryptString("", 6) || name == PdfNamedAction.DecryptString("", 6))
                {
                    ReadLineReference(A_0);
                }
                else if (name == PdfNamedAction.DecryptString("", 6))
                {
                    ReadFillReference(A_0);
                }
                else if (name == PdfNamedAction.DecryptString("", 6))
                {
                    ReadEffectReference(A_0);
                }
                else if (name == PdfNamedAction.DecryptString("", 6) || name == PdfNamedAction.DecryptString("", 6))
                {
                    SkipElement();
                }
                else
                {
                    ReadUnknownElement();
                }
            }
        }

        /// <summary>
        /// The part is marked as loaded only after it parses, so a part that fails to load stays
        /// unmarked.
        /// </summary>
        private XmlDocument LoadXml(string A_0)
        {
            if (!SR_字符串工具.HasText(A_0))
            {
                return null;
            }

            XmlDocument xmlDocument = GetDocument().GetParts().LoadXml(A_0);
            if (xmlDocument != null)
            {
                GetDocument().GetParts().MarkLoaded(A_0);
            }

            return xmlDocument;
        }

        private void ReadEffectReference(SR_图形样式 A_0)
        {
            SR_效果引用 effectReference = GetStyleReferences().GetEffectReferences().Read(CurrentReader());
            A_0.Add(effectReference);
        }

        private void ReadFillReference(SR_图形样式 A_0)
        {
            TW_纯色填充 tW_纯色填充 = GetStyleReferences().ReadFillReference(CurrentReader());
            A_0.Add(tW_纯色填充);
            // A fill has no override of its own, so a fresh SR_渐层 is passed where the line reader
            // passes GetColorOverride().
            ApplyTextColor(tW_纯色填充.GetTextBody(), tW_纯色填充, tW_纯色填充.GetColor(), new SR_渐层());
        }

        private void ReadLineReference(SR_图形样式 A_0)
        {
            TW_直线 tW_直线 = GetStyleReferences().GetLineReferences().Read(CurrentReader());
            A_0.Add(tW_直线);
            ApplyTextColor(tW_直线.GetTextBody(), tW_直线, tW_直线.GetColor(), tW_直线.GetColorOverride());
        }

        /// <summary>
        /// When the text body is null nothing changes; otherwise the properties of every paragraph
        /// get the text shape as their parent.
        /// </summary>
        private void ApplyTextColor(SR_文本主体 A_0, SR_样式引用 A_1, TW_颜色 A_2, SR_渐层 A_3)
        {
            if (A_0 == null)
            {
                return;
            }

            SR_图形 textShape = CreateTextShape(A_1, A_2, A_3);
            foreach (SR_渐层色彩值 current in A_0.GetContent().GetItems())
            {
                current.GetParagraph().GetProperties().SetParent(textShape);
            }
        }

        /// <summary>
        /// If there is no override, the shared default shape is returned. Otherwise a new shape
        /// inherits from the default and takes the override's color when one is set. If that
        /// foreground resolves to the same color as the reference's background, it is replaced by a
        /// preset chosen by the background's brightness, so the text does not vanish into its fill.
        /// </summary>
        private SR_图形 CreateTextShape(SR_样式引用 A_0, TW_颜色 A_1, SR_渐层 A_2)
        {
            if (A_2 == null || A_2.GetOverride() == null)
            {
                return GetDefaultShape();
            }

            SR_图形 shape = new SR_图形();
            shape.SetParent(GetDefaultShape());
            if (A_2.GetOverride().GetValue() != null)
            {
                shape.SetColor(new TW_方案颜色(A_2.GetOverride().GetValue()));
            }

            SR_颜色值 background = ResolveColor(A_0, A_1, A_2);
            SR_颜色值 foreground = ((TW_方案颜色)shape.GetColor()).GetColor().Resolve(GetDocument().GetTheme(), null);
            if (!SR_颜色值.AreEqual(background, foreground))
            {
                return shape;
            }

            SR_预设颜色 contrastColor;
            if (background.GetBrightness() > BrightnessThreshold)
            {
                contrastColor = new SR_预设颜色(PdfNamedAction.DecryptString("", 0));
            }
            else
            {
                contrastColor = new SR_预设颜色(PdfNamedAction.DecryptString("", 0));
            }

            shape.SetColor(new TW_方案颜色(contrastColor));
            return shape;
        }

        /// <summary>
        /// A null color resolves to SR_颜色值.Empty. A null gradient is replaced by an empty one, so
        /// the context always gets a non-null value.
        /// </summary>
        private SR_颜色值 ResolveColor(SR_样式引用 A_0, TW_颜色 A_1, SR_渐层 A_2)
        {
            if (A_1 == null)
            {
                return SR_颜色值.Empty;
            }

            if (A_2 == null)
            {
                A_2 = new SR_渐层();
            }

            SR_颜色上下文 context = new SR_颜色上下文(A_0, GetDocument(), A_2);
            return A_1.Resolve(context);
        }
    }
}
