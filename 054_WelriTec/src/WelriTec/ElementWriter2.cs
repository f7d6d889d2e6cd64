/*
 * Builds a document component from the current element of the context's reader and hands it back
 * to the context. CreateComponent picks the concrete component class from a name read at the
 * start. ReadAttributes then applies that element's attributes to the component. WriteContent
 * walks the child elements and sends each recognised child to a writer that fits the component's
 * runtime type. Both name-to-index tables are static dictionaries in LookupTables, built on first
 * use and reused afterwards.
 */
namespace WelriTec
{
    using System;

    internal class ElementWriter2
    {
        /// <summary>
        /// The constructor is private because every member here is static, so the class is never
        /// instantiated.
        /// </summary>
        private ElementWriter2()
        {
        }

        /// <summary>
        /// Steps run in a fixed order: create the component, read its attributes, process its
        /// children, then pass the result to context.syz().adzo with context.sze() and the caller's
        /// flag.
        /// </summary>
        internal static void WriteContent(DocumentContext3 context, bool flag)
        {
            AttributeReader reader = context.syy();
            // This name is captured before anything else is read, because the child loop's
            // condition method takes it on every pass.
            string elementName = reader.ecd();
            BaseComponent component = CreateComponent(reader.ece("", (string)null));
            // Attributes are applied before any child is visited, so child writers see a component
            // that already carries them.
            ReadAttributes(context, component);
            while (reader.__n4e07408562bedb8b60ce05c1(elementName))
            {
                string childName = reader.ecd();
                // A child with no name is passed to __nd4735e3a265e16eee03f5971 and the loop moves
                // on without dispatching it.
                if (childName == null)
                {
                    reader.__nd4735e3a265e16eee03f5971();
                    continue;
                }
                // The 11-entry child table is created only while afzq is null and is then stored
                // there, so later calls and later iterations reuse it.
                if (LookupTables.afzq == null)
                {
                    System.Collections.Generic.Dictionary<string, int> childNames = new System.Collections.Generic.Dictionary<string, int>(11);
                    childNames.Add("", 0);
                    childNames.Add("", 1);
                    childNames.Add("", 2);
                    childNames.Add("", 3);
                    childNames.Add("", 4);
                    childNames.Add("", 5);
                    childNames.Add("", 6);
                    childNames.Add("", 7);
                    childNames.Add("", 8);
                    childNames.Add("", 9);
                    childNames.Add("", 10);
                    LookupTables.afzq = childNames;
                }
                int childIndex;
                // An unrecognised child name is treated like a null one: handed to
                // __nd4735e3a265e16eee03f5971 and skipped.
                if (!LookupTables.afzq.TryGetValue(childName, out childIndex))
                {
                    reader.__nd4735e3a265e16eee03f5971();
                    continue;
                }
                // Each case acts only when the component created at the start has the matching
                // runtime type; otherwise that case does nothing with the child.
                switch (childIndex)
                {
                    case 0:
                        if (component is LabelBase)
                        {
                            LabelBase label = (LabelBase) component;
                            WelriTec.Formatting.CharacterFormat format = CharacterFormatBuilder.BuildCharacterFormat(context, label);
                            // The built format is applied only if it holds at least one entry, so
                            // an empty format leaves the label unchanged.
                            if (format.Count > 0)
                            {
                                label.ivj(format);
                            }
                        }
                        break;
                    case 1:
                        if (component is ListElement)
                        {
                            ParagraphConverter.ConvertParagraph(context, (ListElement) component);
                        }
                        break;
                    case 2:
                        if (component is HandlerHolder)
                        {
                            SectionWriter3.aclj(context, (HandlerHolder) component);
                        }
                        break;
                    case 3:
                        if (component is FootnoteElement)
                        {
                            ElementAppender.acli(context, (FootnoteElement) component);
                        }
                        break;
                    case 4:
                        if (component is ShapeElement2)
                        {
                            ElementAppender.acli(context, (ShapeElement2) component);
                        }
                        break;
                    case 5:
                        if (component is ImageElement)
                        {
                            ElementAppender.acli(context, (ImageElement) component);
                        }
                        break;
                    case 6:
                        if (component is TextElement)
                        {
                            ElementAppender.acli(context, (TextElement) component);
                        }
                        break;
                    case 7:
                        if (component is BreakElement)
                        {
                            BreakWriter.mfp(context, (BreakElement) component);
                        }
                        break;
                    case 8:
                        if (component is ParagraphElement)
                        {
                            SectionPropertyWriter.ApplySectionProperties(context, (ParagraphElement) component);
                        }
                        break;
                    case 9:
                        if (component is HyperlinkElement)
                        {
                            HyperlinkWriter.afdx(context, (HyperlinkElement) component);
                        }
                        break;
                    case 10:
                        if (component is BookmarkElement)
                        {
                            BookmarkWriter2.sxa(context, (BookmarkElement) component);
                        }
                        break;
                    // This branch covers any index outside 0 to 10, which the table above never
                    // produces.
                    default:
                        reader.__nd4735e3a265e16eee03f5971();
                        break;
                }
            }
            context.syz().adzo((DocumentNode) component, context.sze(), flag);
        }

        /// <summary>
        /// A null name or a name missing from the table throws InvalidOperationException, so the
        /// caller gets no fallback component.
        /// </summary>
        private static BaseComponent CreateComponent(string name)
        {
            if (name == null)
            {
                throw new InvalidOperationException(string.Format("", name));
            }
            // The 12-entry type table is built lazily in the same way as the child table and kept
            // in LookupTables.afzr.
            if (LookupTables.afzr == null)
            {
                System.Collections.Generic.Dictionary<string, int> names = new System.Collections.Generic.Dictionary<string, int>(12);
                names.Add("", 0);
                names.Add("", 1);
                names.Add("", 2);
                names.Add("", 3);
                names.Add("", 4);
                names.Add("", 5);
                names.Add("", 6);
                names.Add("", 7);
                names.Add("", 8);
                names.Add("", 9);
                names.Add("", 10);
                names.Add("", 11);
                LookupTables.afzr = names;
            }
            int index;
            if (!LookupTables.afzr.TryGetValue(name, out index))
            {
                throw new InvalidOperationException(string.Format("", name));
            }
            switch (index)
            {
                case 0:
                    return new LabelBase();
                case 1:
                    return new ListElement();
                case 2:
                    return new HandlerHolder();
                case 3:
                    return new ParagraphElement();
                case 4:
                    return new FootnoteElement();
                case 5:
                    return new ShapeElement2();
                case 6:
                    return new ImageElement();
                case 7:
                    return new TextElement();
                // Indexes 8 and 9 both produce a BreakElement, so two different names give the
                // same component type.
                case 8:
                    return new BreakElement();
                case 9:
                    return new BreakElement();
                case 10:
                    return new HyperlinkElement();
                case 11:
                    return new BookmarkElement();
                default:
                    throw new InvalidOperationException(string.Format("", name));
            }
        }

        /// <summary>
        /// Each attribute is first offered to the general handler DocumentContext3.syr, and only
        /// unclaimed attributes are matched by name here.
        /// </summary>
        private static void ReadAttributes(DocumentContext3 context, BaseComponent component)
        {
            AttributeReader reader = context.syy();
            reader.ecm();
            while (reader.ecn())
            {
                if (DocumentContext3.syr(reader, (DocumentNode) component))
                {
                    continue;
                }
                // An attribute whose name comes back null is ignored.
                string name = reader.ecd();
                if (name == null)
                {
                    continue;
                }
                if (name == "")
                {
                    component.iva(reader.ecf());
                }
                else if (name == "")
                {
                    // Two of the four known names pass their raw value through
                    // ValueConverter3.aebt before storing it. The first name stores the raw value
                    // unchanged.
                    component.ivc(ValueConverter3.aebt(reader.ecf()));
                }
                else if (name == "")
                {
                    // This branch applies only to a ListElement whose value passes
                    // StringHelper.gnq. It stores reader.ecg() minus one, so a value of 1 becomes
                    // 0. Any other component type ignores this attribute.
                    if (component is ListElement && StringHelper.gnq(reader.ecf()))
                    {
                        ((ListElement) component).rim(reader.ecg() - 1);
                    }
                }
                else if (name == "")
                {
                    component.ive(ValueConverter3.aebt(reader.ecf()));
                }
            }
        }
    }
}
