/*
 * Converts a binary shading operand into a pattern and two colors, then exposes them as attributes
 * and as output pairs. A static table, built once in the type initializer, maps binary pattern
 * codes (Ipat) to WshdValues members. The byte-array constructor reads a shading structure, looks
 * its pattern up in that table, and copies the foreground and background red, green and blue into
 * new ColorValue objects. GetAttributes hands the pattern and both colors to spec134.AddAttribute,
 * and WriteSprms appends one pair for each color that is set.
 */
#region Using Directives
using System;
using System.Collections;
using System.IO;
using System.ComponentModel;
using System.Runtime.CompilerServices;
#endregion

    internal class ShadingDescriptor : ElementBase{
        /// <summary>
        /// Runs once before the type is first used, so PatternMap is complete before any
        /// constructor decodes data. Hashtable.Add throws ArgumentException on a repeated key, so
        /// each Ipat member may be listed only once, although several keys may share the same
        /// value.
        /// </summary>
        static ShadingDescriptor()
        {
            ShadingDescriptor.PatternMap = new Hashtable();
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatAuto, ShadingDescriptor.WshdValues.Nil);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatSolid, ShadingDescriptor.WshdValues.Solid);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPct5, ShadingDescriptor.WshdValues.Pct_5);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPct10, ShadingDescriptor.WshdValues.Pct_10);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPct20, ShadingDescriptor.WshdValues.Pct_20);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPct25, ShadingDescriptor.WshdValues.Pct_25);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPct30, ShadingDescriptor.WshdValues.Pct_30);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPct40, ShadingDescriptor.WshdValues.Pct_40);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPct50, ShadingDescriptor.WshdValues.Pct_50);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPct60, ShadingDescriptor.WshdValues.Pct_60);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPct70, ShadingDescriptor.WshdValues.Pct_70);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPct75, ShadingDescriptor.WshdValues.Pct_75);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPct80, ShadingDescriptor.WshdValues.Pct_80);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPct90, ShadingDescriptor.WshdValues.Pct_90);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatDkHorizontal, ShadingDescriptor.WshdValues.Thin_horz_stripe);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatDkVertical, ShadingDescriptor.WshdValues.Thin_vert_stripe);
            // ipatDkForeDiag, ipatDkBackDiag and ipatDkCross map to Nil, as do ipatForeDiag,
            // ipatBackDiag and ipatCross further down.
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatDkForeDiag, ShadingDescriptor.WshdValues.Nil);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatDkBackDiag, ShadingDescriptor.WshdValues.Nil);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatDkCross, ShadingDescriptor.WshdValues.Nil);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatDkDiagCross, ShadingDescriptor.WshdValues.Thin_diag_cross);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatHorizontal, ShadingDescriptor.WshdValues.Horz_stripe);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatVertical, ShadingDescriptor.WshdValues.Vert_stripe);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatForeDiag, ShadingDescriptor.WshdValues.Nil);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatBackDiag, ShadingDescriptor.WshdValues.Nil);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatCross, ShadingDescriptor.WshdValues.Nil);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatDiagCross, ShadingDescriptor.WshdValues.Diag_cross);
            // The finer ipatPctNew codes map to a nearby percentage member. For example,
            // ipatPctNew17 goes to Pct_15 and ipatPctNew22 to Pct_20, while a code with an exact
            // member, such as ipatPctNew12, keeps it.
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew2, ShadingDescriptor.WshdValues.Pct_5);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew7, ShadingDescriptor.WshdValues.Pct_10);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew12, ShadingDescriptor.WshdValues.Pct_12);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew15, ShadingDescriptor.WshdValues.Pct_15);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew17, ShadingDescriptor.WshdValues.Pct_15);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew22, ShadingDescriptor.WshdValues.Pct_20);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew27, ShadingDescriptor.WshdValues.Pct_30);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew32, ShadingDescriptor.WshdValues.Pct_35);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew35, ShadingDescriptor.WshdValues.Pct_35);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew37, ShadingDescriptor.WshdValues.Pct_37);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew42, ShadingDescriptor.WshdValues.Pct_40);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew45, ShadingDescriptor.WshdValues.Pct_45);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew47, ShadingDescriptor.WshdValues.Pct_45);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew52, ShadingDescriptor.WshdValues.Pct_50);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew55, ShadingDescriptor.WshdValues.Pct_55);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew57, ShadingDescriptor.WshdValues.Pct_55);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew62, ShadingDescriptor.WshdValues.Pct_60);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew65, ShadingDescriptor.WshdValues.Pct_65);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew67, ShadingDescriptor.WshdValues.Pct_65);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew72, ShadingDescriptor.WshdValues.Pct_70);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew77, ShadingDescriptor.WshdValues.Pct_75);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew82, ShadingDescriptor.WshdValues.Pct_80);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew85, ShadingDescriptor.WshdValues.Pct_85);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew87, ShadingDescriptor.WshdValues.Pct_87);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew92, ShadingDescriptor.WshdValues.Pct_90);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew95, ShadingDescriptor.WshdValues.Pct_95);
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatPctNew97, ShadingDescriptor.WshdValues.Pct_95);
            // ipatNil, like ipatAuto at the top, gives Nil.
            ShadingDescriptor.PatternMap.Add(LanvoDex.General.Paper.Word.Doc.Structures.Ipat.ipatNil, ShadingDescriptor.WshdValues.Nil);
        }

        [SpecialName]
        public ColorValue GetForegroundColor()
        {
            return this.foregroundColor;
        }

        [SpecialName]
        public void SetForegroundColor(ColorValue color)
        {
            this.foregroundColor = color;
        }

        [SpecialName]
        public ColorValue GetBackgroundColor()
        {
            return this.backgroundColor;
        }

        [SpecialName]
        public void SetBackgroundColor(ColorValue color)
        {
            this.backgroundColor = color;
        }

        /// <summary>
        /// Stays NullValue until a shading structure is decoded; both instance constructors set it
        /// first, before anything else.
        /// </summary>
        private ShadingDescriptor.WshdValues pattern;
        /// <summary>
        /// Filled only by the static constructor; keys are Ipat values and values are boxed
        /// WshdValues members.
        /// </summary>
        internal static Hashtable PatternMap;
        /// <summary>
        /// Both colors stay unset unless a structure is decoded, and WriteSprms tests them for null
        /// to decide whether to append a pair.
        /// </summary>
        private ColorValue foregroundColor;
        private ColorValue backgroundColor;
        /// <summary>
        /// True only when the operand is not exactly four bytes long and its bytes 4 to 7 are all
        /// 0xFF.
        /// </summary>
        private bool isNil;

        /// <summary>
        /// Creates a descriptor with no pattern and no colors.
        /// </summary>
        internal ShadingDescriptor()
        {
            this.pattern = ShadingDescriptor.WshdValues.NullValue;
        }

        /// <summary>
        /// Decodes the sprm's operand bytes through the byte-array constructor.
        /// </summary>
        internal ShadingDescriptor(Sprm sprm):this(sprm.OperandBytes())
        {
        }

        /// <summary>
        /// Chooses between three cases by operand shape. Exactly 4 bytes reads an
        /// ExtendedShadingData. Otherwise, an operand whose bytes 4 to 7 are not all ones reads a
        /// plain ShadingData, and the remaining case only sets isNil. On the non-4-byte path,
        /// BitConverter.ToUInt32 needs at least 8 bytes and throws ArgumentException for shorter
        /// arrays. A null array throws NullReferenceException at data.Length.
        /// </summary>
        internal ShadingDescriptor(byte[] data)
        {
            this.pattern = ShadingDescriptor.WshdValues.NullValue;
            if (data.Length == 4)
            {
                BinaryReader binaryReader2 = new BinaryReader(new MemoryStream(data));
                // The first byte is skipped, so the shading structure is read starting at offset
                // 1.
                binaryReader2.ReadByte();
                ExtendedShadingData extendedShading = new ExtendedShadingData();
                extendedShading.Read(binaryReader2);
                ShadingData shading2 = extendedShading.GetShading();
                // A pattern code missing from PatternMap makes the indexer return null, and
                // unboxing null to WshdValues throws NullReferenceException.
                this.pattern = (ShadingDescriptor.WshdValues)ShadingDescriptor.PatternMap[shading2.GetPattern()];
                this.foregroundColor = new ColorValue(shading2.GetForeground().GetRed(), shading2.GetForeground().GetGreen(), shading2.GetForeground().GetBlue());
                this.backgroundColor = new ColorValue(shading2.GetBackground().GetRed(), shading2.GetBackground().GetGreen(), shading2.GetBackground().GetBlue());
                return;
            }
            // Bytes 4 to 7, read in machine byte order, equal to 0xFFFFFFFF select the nil case;
            // any other value means a full shading structure follows.
            if (BitConverter.ToUInt32(data, 4) != 4294967295u)
            {
                BinaryReader binaryReader = new BinaryReader(new MemoryStream(data));
                binaryReader.ReadByte();
                ShadingData shading = new ShadingData();
                shading.Read(binaryReader);
                this.pattern = (ShadingDescriptor.WshdValues)ShadingDescriptor.PatternMap[shading.GetPattern()];
                this.foregroundColor = new ColorValue(shading.GetForeground().GetRed(), shading.GetForeground().GetGreen(), shading.GetForeground().GetBlue());
                this.backgroundColor = new ColorValue(shading.GetBackground().GetRed(), shading.GetBackground().GetGreen(), shading.GetBackground().GetBlue());
                return;
            }
            // The pattern stays NullValue and both colors stay unset.
            this.isNil = true;
        }

        /// <summary>
        /// Collects the pattern, foreground and background, in that order, through
        /// spec134.AddAttribute and returns them as a ChildNode array.
        /// </summary>
        public ChildNode[] GetAttributes()
        {
            ArrayList arrayList = new ArrayList();
            spec134.AddAttribute(arrayList, this.pattern);
            spec134.AddAttribute(arrayList, this.foregroundColor);
            spec134.AddAttribute(arrayList, this.backgroundColor);
            return (ChildNode[])arrayList.ToArray(typeof(ChildNode));
        }

        /// <summary>
        /// Shading has no child elements, so an empty array is returned rather than null.
        /// </summary>
        public ActionItem[] GetChildElements()
        {
            return new ActionItem[0];
        }

        /// <summary>
        /// Appends the background first, then the foreground, each only when set, so a default or
        /// nil descriptor appends nothing. Each pair uses spec134._w both as its name and as the
        /// prefix of the color's value string.
        /// </summary>
        internal void WriteSprms(ActionWriter writer)
        {
            if (this.GetBackgroundColor() != null)
            {
                writer.Append(new ActionPair(spec134._w, spec134._w + this.backgroundColor.ToValueString()));
            }
            if (this.GetForegroundColor() != null)
            {
                writer.Append(new ActionPair(spec134._w, spec134._w + this.foregroundColor.ToValueString()));
            }
        }

        /// <summary>
        /// Gives the text form of each shading pattern through its Description. NullValue marks a
        /// descriptor whose pattern was never decoded. Clear, Pct_62 and several stripe and cross
        /// members are never produced by PatternMap.
        /// </summary>
        internal enum WshdValues
        {
            [Description("nil")]
            Nil,
            [Description("clear")]
            Clear,
            [Description("solid")]
            Solid,
            [Description("horz-stripe")]
            Horz_stripe,
            [Description("vert-stripe")]
            Vert_stripe,
            [Description("reverse-diag-stripe")]
            Reverse_diag_stripe,
            [Description("diag-stripe")]
            Diag_stripe,
            [Description("horz-cross")]
            Horz_cross,
            [Description("diag-cross")]
            Diag_cross,
            [Description("thin-horz-stripe")]
            Thin_horz_stripe,
            [Description("thin-vert-stripe")]
            Thin_vert_stripe,
            [Description("thin-reverse-diag-stripe")]
            Thin_reverse_diag_stripe,
            [Description("thin-diag-stripe")]
            Thin_diag_stripe,
            [Description("thin-horz-cross")]
            Thin_horz_cross,
            [Description("thin-diag-cross")]
            Thin_diag_cross,
            [Description("pct-5")]
            Pct_5,
            [Description("pct-10")]
            Pct_10,
            [Description("pct-12")]
            Pct_12,
            [Description("pct-15")]
            Pct_15,
            [Description("pct-20")]
            Pct_20,
            [Description("pct-25")]
            Pct_25,
            [Description("pct-30")]
            Pct_30,
            [Description("pct-35")]
            Pct_35,
            [Description("pct-37")]
            Pct_37,
            [Description("pct-40")]
            Pct_40,
            [Description("pct-45")]
            Pct_45,
            [Description("pct-50")]
            Pct_50,
            [Description("pct-55")]
            Pct_55,
            [Description("pct-60")]
            Pct_60,
            [Description("pct-62")]
            Pct_62,
            [Description("pct-65")]
            Pct_65,
            [Description("pct-70")]
            Pct_70,
            [Description("pct-75")]
            Pct_75,
            [Description("pct-80")]
            Pct_80,
            [Description("pct-85")]
            Pct_85,
            [Description("pct-87")]
            Pct_87,
            [Description("pct-90")]
            Pct_90,
            [Description("pct-95")]
            Pct_95,
            [Description("null value")]
            NullValue
        }
    }
