/*
 * Converts a run's character formatting into string slots and writes them through the context's
 * markup writer. PrepareAttributes builds a fresh SlotRecord and runs CollectAttributes over the
 * format. If the format carries a revision under key 10010, it runs a second pass over that
 * revision's attributes. Each pass turns recognised non-null values into strings and counts them
 * in Slot01. WriteRunProperties then emits the slots in a fixed order between writer.jha and
 * writer.jhc calls and registers font names with context.zta(). The slots field carries state
 * between the two phases, so a write reflects the most recent PrepareAttributes call.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class RunAttributeWriter
{
    /// <summary>
    /// Source of the writer (zre), the object whose Settings and constructors are used (zrc), and
    /// the zta target that receives FontInfo registrations.
    /// </summary>
    private readonly DocumentContext2 context;

    /// <summary>
    /// Null until the first PrepareAttributes call, so WriteRunProperties must only run after one;
    /// otherwise reading slots.Slot42 throws NullReferenceException.
    /// </summary>
    private SlotRecord slots;

    internal RunAttributeWriter(DocumentContext2 A_0)
    {
        context = A_0;
    }

    internal void WriteRunAttributes(IRunAttrSource A_0, CharacterFormat A_1)
    {
        // The false flag means no attribute filtering driven by the flag, no Slot43, and Slot44
        // rather than the zfa setting in the output.
        WriteRunAttributesCore(A_0, A_1, false);
    }

    internal void WriteRunAttributesCore(IRunAttrSource A_0, CharacterFormat A_1, bool A_2)
    {
        // When no attribute counted, nothing is written, not even the jha/jhc pair; with A_2 true
        // the count is always at least one because CollectAttributes adds Slot43.
        if (PrepareAttributes(A_0, A_1, A_2) && slots.Slot01 > 0)
        {
            WriteRunProperties(A_2);
        }
    }

    /// <summary>
    /// Output order is the call order below, so reordering these calls changes the emitted markup;
    /// slots never set by CollectAttributes are passed on as null.
    /// </summary>
    internal void WriteRunProperties(bool A_0)
    {
        MarkupWriter2 writer = context.zre();
        writer.jha(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18));
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot42);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot41);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot40);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot39);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot37);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot38);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot36);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot35);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot34);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot33);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot32);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot31);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot30);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot27);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot28);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot29);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot22);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot02);
        // Each non-null font name (keys 230, 235 and 270 fill Slot02, Slot04 and Slot03) is
        // wrapped in a FontInfo and handed to zta().adsm right after it is written; null names
        // skip registration.
        if (slots.Slot02 != null)
        {
            FontInfo value = new FontInfo(context.zrc(), slots.Slot02);
            context.zta().adsm(value);
        }
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot05);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot04);
        if (slots.Slot04 != null)
        {
            FontInfo value3 = new FontInfo(context.zrc(), slots.Slot04);
            context.zta().adsm(value3);
        }
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot07);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot03);
        if (slots.Slot03 != null)
        {
            FontInfo value2 = new FontInfo(context.zrc(), slots.Slot03);
            context.zta().adsm(value2);
        }
        // Slot06 is set only by key 350; without it Slot05 (key 190) is written a second time,
        // e.g. a run with key 190 but no 350 emits Slot05 both here and above.
        if (slots.Slot06 != null)
        {
            writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot06);
        }
        else
        {
            writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot05);
        }
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot08);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot09);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot10);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot14);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot15);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot16);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot23);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot24);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot25);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot26);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot47);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot49);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot50);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot17);
        // The underline detail group depends on Slot17 from key 140, so runs without an underline
        // key skip Slot18, Slot20, Slot19 and Slot21 entirely.
        if (slots.Slot17 != spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18) && slots.Slot17 != null)
        {
            writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot18);
            writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot20);
            writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot19);
            // Slot21 (colour from key 450) is written only when it is non-null and differs from
            // Slot22 (colour from key 160); otherwise a fixed string goes in its place.
            if (slots.Slot22 != slots.Slot21 && slots.Slot21 != null)
            {
                writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot21);
            }
            else
            {
                writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18));
            }
        }
        // Without the flag, Slot44 from the paragraph's key 1410 is written; with the flag, Slot44
        // is dropped and a bool is written only when Settings.zfa is true.
        if (!A_0)
        {
            writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot44);
        }
        else if (context.zrc().Settings.zfa)
        {
            writer.WriteBoolValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), context.zrc().Settings.zfa);
        }
        // Slot45 and Slot46 are only set when a paragraph's key 1410 is true, so for other runs
        // both are null here.
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot45);
        writer.WriteStringValue(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18), slots.Slot46);
        writer.jhc(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 18));
    }

    /// <summary>
    /// Fills slots as a side effect, so a following WriteRunProperties(false) writes exactly what
    /// this check found.
    /// </summary>
    internal bool HasRunAttributes(IRunAttrSource A_0, CharacterFormat A_1)
    {
        return PrepareAttributes(A_0, A_1, false);
    }

    /// <summary>
    /// Both passes share one SlotRecord, so revision values overwrite slots from the base format
    /// and add to the same count.
    /// </summary>
    private bool PrepareAttributes(IRunAttrSource A_0, FormatBase A_1, bool A_2)
    {
        slots = new SlotRecord();
        CollectAttributes(A_0, A_1, A_2);

        if (slots.Slot48 != null)
        {
            // The second pass repeats the post-loop steps as well, so a paragraph with key 1410
            // set raises Slot01 once per pass. Slot48 is checked only once, so a revision nested
            // in the revision gets no third pass.
            CollectAttributes(A_0, (FormatBase)slots.Slot48.Attributes(), A_2);
        }

        return slots.Slot01 > 0;
    }

    /// <summary>
    /// Walks the attributes by index, reading the key with jcq and the value with jcr. Each
    /// non-null value raises Slot01 first, and cases that yield nothing (the default case,
    /// TextEffect.None, or a name equal to a particular string) lower it again. Null values neither
    /// count nor touch any slot.
    /// </summary>
    private void CollectAttributes(IRunAttrSource A_0, FormatBase A_1, bool A_2)
    {
        bool isParagraph = A_0 is Paragraph;
        Paragraph paragraph = isParagraph ? (Paragraph)A_0 : null;
        // May return a new filtered CharacterFormat instead of A_1; all reads below use the
        // returned format.
        FormatBase attributes = FilterAttributes(A_0, A_1, A_2);
        int index = 0;
        while (index < attributes.Count)
        {
            int key = attributes.jcq(index);
            object value = attributes.jcr(index);
            if (value != null)
            {
                slots.Slot01++;
                switch (key)
                {
                    case 20:
                        // Keys 20 and 370 both write Slot35, so whichever appears later in index
                        // order wins.
                        slots.Slot35 = UnitConverter3.nsc((Color)value, false);
                        break;
                    case 60:
                        // Cases calling GetStringAttribute need attributes to be a
                        // CharacterFormat; otherwise the as-cast yields null and
                        // GetStringAttribute throws NullReferenceException.
                        slots.Slot23 = GetStringAttribute(attributes as CharacterFormat, key, spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1), spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1));
                        break;
                    case 70:
                        slots.Slot27 = GetStringAttribute(attributes as CharacterFormat, key, spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1), spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1));
                        break;
                    case 80:
                        // Passing null as the fallback and then filling it leaves Slot32 non-null
                        // whenever key 80 is present, whichever way ajns answers.
                        slots.Slot32 = GetStringAttribute(attributes as CharacterFormat, key, spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1), null);
                        if (slots.Slot32 == null)
                        {
                            slots.Slot32 = spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1);
                        }

                        break;
                    case 90:
                        slots.Slot36 = GetStringAttribute(attributes as CharacterFormat, key, spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1), null);
                        break;
                    case 100:
                        slots.Slot37 = GetStringAttribute(attributes as CharacterFormat, key, spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1), null);
                        break;
                    case 110:
                        slots.Slot30 = GetStringAttribute(attributes as CharacterFormat, key, spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1), null);
                        break;
                    case 120:
                        slots.Slot31 = GetStringAttribute(attributes as CharacterFormat, key, spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1), null);
                        break;
                    case 130:
                        slots.Slot39 = GetStringAttribute(attributes as CharacterFormat, key, spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1), spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1));
                        break;
                    case 140:
                        {
                            // Double and WavyDouble additionally set Slot18, and Words sets
                            // Slot19; every style sets the name and key slots.
                            UnderlineStyle underline = (UnderlineStyle)value;
                            slots.Slot17 = DocEnumConverter.UnderlineStyleName(underline);
                            slots.Slot20 = DocEnumConverter.UnderlineStyleKey(underline);
                            if (underline == UnderlineStyle.Double || underline == UnderlineStyle.WavyDouble)
                            {
                                slots.Slot18 = spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1);
                            }

                            if (underline == UnderlineStyle.Words)
                            {
                                slots.Slot19 = spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1);
                            }

                            break;
                        }
                    case 150:
                        slots.Slot42 = UnitConverter3.nse(value);
                        break;
                    case 160:
                        // For Color.Empty, Slot22 stays null though the count was already raised,
                        // and the Slot21 comparison in WriteRunProperties then tests against null.
                        if ((Color)value != Color.Empty)
                        {
                            slots.Slot22 = UnitConverter3.nsc((Color)value);
                        }

                        break;
                    case 170:
                        slots.Slot38 = GetStringAttribute(attributes as CharacterFormat, key, spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1), null);
                        break;
                    case 180:
                        slots.Slot38 = GetStringAttribute(attributes as CharacterFormat, key, spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1), null);
                        break;
                    case 190:
                        slots.Slot05 = UnitConverter3.nsc(value);
                        break;
                    case 200:
                        // This hard cast throws InvalidCastException if attributes is not a
                        // CharacterFormat; keys 200 and 210 share Slot34, so the later one wins.
                        slots.Slot34 = UnitConverter3.nsc(value, (object)((CharacterFormat)attributes).FontSize);
                        break;
                    case 210:
                        slots.Slot34 = DocEnumConverter.SubSuperScriptName((SubSuperScript)value);
                        break;
                    case 220:
                        slots.Slot49 = spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1);
                        if ((float)value == 0f)
                        {
                            slots.Slot49 = spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1);
                        }

                        break;
                    case 230:
                        // Raw font name strings are kept as is; WriteRunProperties registers them
                        // with zta.
                        slots.Slot02 = (string)value;
                        break;
                    case 235:
                        slots.Slot04 = (string)value;
                        break;
                    case 250:
                        slots.Slot25 = GetStringAttribute(attributes as CharacterFormat, key, spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1), spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1));
                        break;
                    case 260:
                        slots.Slot29 = GetStringAttribute(attributes as CharacterFormat, key, spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1), spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1));
                        break;
                    case 270:
                        slots.Slot03 = (string)value;
                        break;
                    case 290:
                        // Unboxing to short succeeds only if the boxed value is exactly a short;
                        // any other boxed type throws InvalidCastException.
                        slots.Slot41 = string.Format(spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1), (short)value);
                        break;
                    case 300:
                        slots.Slot33 = GetStringAttribute(attributes as CharacterFormat, key, spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1), null);
                        if (slots.Slot32 == null)
                        {
                            slots.Slot32 = spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1);
                        }

                        break;
                    case 310:
                        // A value of TextEffect.None leaves Slot40 null and undoes this entry's
                        // count.
                        if ((TextEffect)value != TextEffect.None)
                        {
                            slots.Slot40 = spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1);
                        }
                        else
                        {
                            slots.Slot01--;
                        }

                        break;
                    case 340:
                        // The value goes through ToString and int.Parse, so non-numeric text
                        // throws FormatException.
                        slots.Slot13 = DocEnumConverter.IndexToName(int.Parse(value.ToString()));
                        if (slots.Slot13 == spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1))
                        {
                            slots.Slot01--;
                        }

                        break;
                    case 350:
                        // Slot07 comes from the format's FontSize, not from the attribute value,
                        // which fills Slot06.
                        slots.Slot07 = UnitConverter3.nsc((object)((CharacterFormat)attributes).FontSize);
                        slots.Slot06 = UnitConverter3.nsc(value);
                        break;
                    case 370:
                        slots.Slot35 = UnitConverter3.nsc((ShadingInfo)value);
                        break;
                    case 380:
                        // Keys 380 and 390 unbox the value as short; a name equal to the
                        // particular string does not count.
                        slots.Slot11 = DocEnumConverter.IndexToName((short)value);
                        if (slots.Slot11 == spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1))
                        {
                            slots.Slot01--;
                        }

                        break;
                    case 390:
                        slots.Slot12 = DocEnumConverter.IndexToName((short)value);
                        if (slots.Slot12 == spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1))
                        {
                            slots.Slot01--;
                        }

                        break;
                    case 450:
                        slots.Slot21 = UnitConverter3.nsc((Color)value, false);
                        break;
                    case 770:
                        // The vertical alignment value is turned into a string by
                        // AlignmentToString.
                        slots.Slot50 = AlignmentToString((AlignmentKind2)value);
                        break;
                    case 780:
                        {
                            BorderFlags flags = (BorderFlags)value;
                            // Slot26 can be overwritten later by the table-cell orientation step
                            // below.
                            if (flags.hvk())
                            {
                                slots.Slot47 = spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1);
                            }

                            if (flags.hvj())
                            {
                                slots.Slot26 = spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1);
                            }

                            break;
                        }
                    case 10010:
                        // Kept for PrepareAttributes, which runs a second pass over this
                        // revision's attributes.
                        slots.Slot48 = (FormatRevision2)value;
                        break;
                    default:
                        // Unrecognised keys do not contribute, so a format holding only such keys
                        // gives a count of zero and nothing is written.
                        slots.Slot01--;
                        break;
                }
            }

            index++;
        }

        // These six names are derived even when Slot11, Slot12 or Slot13 stayed unset, and they do
        // not change the count.
        slots.Slot08 = DocEnumConverter.ResolveDefaultStyleName(slots.Slot11);
        slots.Slot14 = DocEnumConverter.ResolveCompactStyleName(slots.Slot11);
        slots.Slot09 = DocEnumConverter.ResolveDefaultStyleName(slots.Slot12);
        slots.Slot15 = DocEnumConverter.ResolveCompactStyleName(slots.Slot12);
        slots.Slot10 = DocEnumConverter.ResolveDefaultStyleName(slots.Slot13);
        slots.Slot16 = DocEnumConverter.ResolveCompactStyleName(slots.Slot13);

        // Only for a non-paragraph object whose parent is a Paragraph: if that paragraph sits in a
        // table cell, the cell format's key 3050 is read. OwnerTextBody is hard-cast to TableCell,
        // so IsInCell must imply that type.
        if (!isParagraph && A_0 is DocumentObject)
        {
            DocumentObject documentObject = (DocumentObject)A_0;
            if (documentObject.ParentObject is Paragraph)
            {
                Paragraph parent = (Paragraph)documentObject.ParentObject;
                object orientation = null;
                if (parent.IsInCell)
                {
                    orientation = ((TableCell)parent.OwnerTextBody).CellFormat.dbf(3050);
                }

                if (orientation != null)
                {
                    // A non-null orientation name replaces any Slot26 from key 780 and counts once
                    // more.
                    slots.Slot26 = DocEnumConverter.TextOrientationName((Shape.TextOrientation)orientation);
                    if (slots.Slot26 != null)
                    {
                        slots.Slot01++;
                    }
                }
            }
        }

        if (paragraph != null)
        {
            // The paragraph's own key 1410 decides the trailing slots: true sets Slot44, Slot45
            // and Slot46, false sets only Slot44, and each adds one to the count; null adds
            // nothing.
            object hidden = paragraph.Format.dbf(1410);
            if (hidden != null)
            {
                if ((bool)hidden)
                {
                    slots.Slot44 = spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1);
                    slots.Slot45 = spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1);
                    slots.Slot46 = spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1);
                    slots.Slot01++;
                }
                else
                {
                    slots.Slot44 = spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1);
                    slots.Slot01++;
                }
            }
        }

        if (A_2)
        {
            // Slot43 counts toward Slot01 but is not passed to the writer in WriteRunProperties.
            slots.Slot43 = spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 1);
            slots.Slot01++;
        }
    }

    /// <summary>
    /// When DocumentContext2.zqx accepts the source and flag, a new CharacterFormat is built from
    /// context.zrc(). Keys matched by IsFilteredAttribute are removed from it, then A_1.dbj
    /// receives it and it is returned. Otherwise A_1 itself is returned unchanged.
    /// </summary>
    private FormatBase FilterAttributes(IRunAttrSource A_0, FormatBase A_1, bool A_2)
    {
        FormatBase attributes = A_1;
        if (DocumentContext2.zqx(A_0, A_2))
        {
            attributes = new CharacterFormat(context.zrc());
            // Iterating from the end keeps the indices not yet visited valid after each jcm
            // removal.
            for (int index = attributes.Count - 1; index >= 0; index--)
            {
                if (IsFilteredAttribute(attributes.jcq(index)))
                {
                    attributes.jcm(index);
                }
            }

            A_1.dbj(attributes);
        }

        return attributes;
    }

    private static bool IsFilteredAttribute(int A_0)
    {
        // True for keys 230, 235, 240, 270, 340, 380 and 390 and false for any other key; 240 has
        // no case in CollectAttributes.
        if (A_0 != 230 && A_0 != 235 && A_0 != 240 && A_0 != 270 && A_0 != 380 && A_0 != 390)
        {
            return A_0 == 340;
        }

        return true;
    }

    public string GetStringAttribute(CharacterFormat A_0, int A_1, string A_2, string A_3)
    {
        // The key is narrowed to short for ajns; a true answer returns A_2 and a false one returns
        // A_3, which callers sometimes pass as null.
        if (A_0.ajns((short)A_1))
        {
            return A_2;
        }

        return A_3;
    }

    private string AlignmentToString(AlignmentKind2 A_0)
    {
        // Top, Center, Baseline and Bottom each have their own branch; any other value falls
        // through to the final return.
        switch (A_0)
        {
            case AlignmentKind2.Top:
                return spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 12);
            case AlignmentKind2.Center:
                return spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 12);
            case AlignmentKind2.Baseline:
                return spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 12);
            case AlignmentKind2.Bottom:
                return spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 12);
        }

        return spr7283.ow81DnO8pPTcr(spr7283.lESkeuJM1p9vB, 12);
    }
}
