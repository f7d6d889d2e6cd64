/*
 * Stores a set of property entries, each keyed by a numeric code, in a CellDataList, and reads and
 * writes them in a length-prefixed binary form: one count byte followed by the list's own bytes.
 * Typed getters read a code and fall back to a default when it is absent, and setters write the
 * code back into the same list. ContentEquals compares two sets in two passes: first each entry of
 * this set is compared with the same code in the other, using a comparison chosen by
 * GetCompareType, and then the typed properties are compared one by one.
 */
using System;
using System.Drawing;
using System.IO;
using WelriTec.Collections;
using WelriTec.Core;

 
 [CLSCompliant(false)] 
    internal class SprmSet : BinaryStreamHelper
    {

        #region Fields
        /// <summary>
        /// sprm的有效数据字节数
        /// </summary>
        private byte sprmLength = 0;
        /// <summary>
        /// Backing list for Sprms; it stays null until the getter first runs, and HasSprms, ReadAt
        /// and WriteTo read this field directly, so they can see null.
        /// </summary>
        protected CellDataList sprms;
        #endregion

        #region Methods
        /// <summary>
        /// The getter creates the list lazily, so callers that use the property never get null; if
        /// the setter stores null, the next get creates a new empty list.
        /// </summary>
        internal CellDataList Sprms
        {
            get
            {
                if (sprms == null)
                {
                    sprms = new CellDataList();
                }
                return sprms;
            }
            set
            {
                this.sprms = value;
            }
        }

        internal int GetArrayCount()
        {
            return this.Sprms.ᜈ();
        }

        internal override int GetSize()
        {
            // The extra 1 counts the length byte that ReadAt writes before the entries.
            return 1 + this.Sprms.ᜇ();
        }

        internal bool HasRevision()
        {
            return false;
        }

        internal void SetRevision(bool value)
        {

        }

        internal bool HasFormatting()
        {
            return false;
        }

        internal void SetFormatting(bool value)
        {

        }

        internal bool IsHidden()
        {
            return false;
        }

        internal void SetHidden(bool value)
        {

        }

        internal ushort GetStyleIndex()
        {
            // Reads the field rather than the Sprms property, and returns 0 when code 18992 is
            // absent.
            return sprms.ᜁ(18992, (ushort)0);
        }

        internal void SetStyleIndex(ushort value)
        {
            // A value of 0 is never written, so SetStyleIndex(0) leaves any existing entry
            // unchanged; an absent entry already reads back as 0.
            if (value != 0)
                sprms.ᜀ(18992, value);
        }

        internal bool IsFlagOne()
        {
            return this.Sprms.ᜀ(2101, false);
        }

        internal void SetFlagOne(bool value)
        {
            this.Sprms.ᜁ(2101, value);
        }

        internal bool IsFlagTwo()
        {
            return this.Sprms.ᜀ(2102, false);
        }

        internal void SetFlagTwo(bool value)
        {
            this.Sprms.ᜁ(2102, value);
        }

        internal bool IsFlagThree()
        {
            return this.Sprms.ᜀ(2103, false);
        }

        internal void SetFlagThree(bool value)
        {
            this.Sprms.ᜁ(2103, value);
        }

        internal byte GetByteValueOne()
        {
            return this.Sprms.ᜀ(10814, (byte)0);
        }

        internal void SetByteValueOne(byte value)
        {
            this.Sprms.ᜁ(10814, value);
        }

        internal ushort GetUShortValueOne()
        {
            // An absent entry reads as ushort.MaxValue rather than 0, and the same holds for codes
            // 19024 and 19025 below.
            return this.Sprms.ᜁ(19023, ushort.MaxValue);
        }

        internal void SetUShortValueOne(ushort value)
        {
            this.Sprms.ᜀ(19023, value);
        }

        internal ushort GetUShortValueTwo()
        {
            return this.Sprms.ᜁ(19024, ushort.MaxValue);
        }

        internal void SetUShortValueTwo(ushort value)
        {
            this.Sprms.ᜀ(19024, value);
        }

        internal ushort GetUShortValueThree()
        {
            return this.Sprms.ᜁ(19025, ushort.MaxValue);
        }

        internal void SetUShortValueThree(ushort value)
        {
            this.Sprms.ᜀ(19025, value);
        }

        internal ushort GetUShortValueFour()
        {
            // Unlike the other ushort getters, an absent code 19011 defaults to 1.
            return this.Sprms.ᜁ(19011, (ushort)1);
        }

        internal void SetUShortValueFour(ushort value)
        {
            this.Sprms.ᜀ(19011, value);
        }

        internal byte GetByteValueTwo()
        {
            return this.Sprms.ᜀ(10818, (byte)0);
        }

        internal void SetByteValueTwo(byte value)
        {
            this.Sprms.ᜁ(10818, value);
        }

       
        internal Color GetColor()
        {
            // Maps the byte stored under code 10818 to a color: 0 gives Black, 255 gives White,
            // and every other value, for example 1 or 7, gives Red.
            byte parBerder = GetByteValueTwo();
            switch (parBerder)
            {
                case 0:
                    return System.Drawing.Color.Black;
                case 255:
                    return System.Drawing.Color.White;
                default:
                    return System.Drawing.Color.Red;

            }
        }

        internal void SetColor(Color value)
        {
            // Any color other than Black or White is stored as 1, so SetColor(Color.Blue) followed
            // by GetColor() returns Red. The comparison uses Color equality, so a color with
            // Black's ARGB value but a different name may not match.
            byte temp = 0;
            if(value==System.Drawing.Color.Black)
                temp = 0;
            else if(value==System.Drawing.Color.White)
                temp = 255;
            else
                temp = 1;
            SetByteValueTwo(temp);           
        }

        internal bool IsFlagFour()
        {
            return this.Sprms.ᜀ(2104, false);
        }

        internal void SetFlagFour(bool value)
        {
            this.Sprms.ᜁ(2104, value);
        }

        internal bool IsFlagFive()
        {
            return this.Sprms.ᜀ(2105, false);
        }

        internal void SetFlagFive(bool value)
        {
            this.Sprms.ᜁ(2105, value);
        }


        internal  SprmSet()
        {

        }
        internal  SprmSet(byte[] buffer, int index)
        {
            // Reads a length-prefixed block starting at index; the length passed on is
            // buffer.Length, which ReadFrom does not use.
            this.ReadFrom(buffer, index, buffer.Length);
        }
        internal  SprmSet(PropertyModifier modifier)
        {
            // Loads the array returned by modifier.ᜀ() in full, from offset 0 to its length, with
            // no length byte.
            this.Sprms.ᜀ(modifier.ᜀ(), 0, modifier.ᜀ().Length);
        }
        internal  SprmSet(byte[] buffer)
        {
            // Unlike the (buffer, index) constructor, no length byte is read; the whole buffer
            // from offset 0 to its end is passed to Sprms.ᜀ.
            this.Sprms.ᜀ(buffer, 0, buffer.Length);
        }

        internal override void ReadFrom(byte[] buffer, int index, int length)
        {

            // The first byte gives how many bytes follow, so a block holds at most 255 bytes. For
            // example, with buffer [3, a, b, c] and index 0, sprmLength becomes 3 and the three
            // bytes from offset 1 are passed on. The length parameter is not consulted.
            this.sprmLength = buffer[index];
            index++;
            this.Sprms.ᜀ(buffer, index, (int)this.sprmLength);

        }

        internal override int ReadAt(byte[] buffer, int index)
        {
            byte size = 0;
            if (buffer == null)
                throw new ArgumentNullException();

            // The cast keeps only the low byte of the count, matching the one-byte prefix.
            size = (byte)this.sprms.ᜇ();
            // The whole block, prefix included, must fit. For example, with size 4 at index 10,
            // the buffer needs at least 15 bytes.
            if (index < 0 || index + size + 1 > buffer.Length)
                throw new ArgumentOutOfRangeException();

            buffer[index++] = size;

            if (this.sprms != null)
                this.sprms.ᜀ(buffer, index);

            // Returns how many bytes were taken, counting the prefix.
            return size + 1;
        }
        internal int WriteTo(BinaryWriter writer, Stream stream, int size)
        {
            byte length = 0;
            if (writer == null)
                throw new ArgumentNullException();

            // The size from the caller includes the prefix byte. For example, size 6 writes a
            // length byte of 5, passes 5 to the list, and returns 6.
            length = (byte)(size - 1);
            writer.Write(length);

            if (this.sprms != null)
                this.sprms.ᜀ(writer, stream, (int)length);

            return length + 1;
        }

        internal bool HasSprms()
        {
            // Checks the field so that asking does not create an empty list.
            if (this.sprms == null)
                return false;

            return sprms.ᜈ() > 0;
        }

        public bool ContentEquals(SprmSet other)
        {
            bool equal = false;
            // Only codes present in this set drive the loop. Entries found only in the other set
            // are caught later by the GetSize and GetArrayCount checks in PropertiesEqual.
            foreach (Sprm sprm in this.Sprms)
            {
                ushort code = sprm.ᜃ();
                // When other.Sprms.ᜂ is false for the code, the sets count as unequal; otherwise
                // the matching entry is compared by the type that GetCompareType picks for the
                // code.
                if (!other.Sprms.ᜂ((int)code))
                    equal = false;
                else
                    equal = this.SprmEquals(sprm, other.Sprms.ᜇ((int)code), GetCompareType(code));

                // Stops at the first mismatch.
                if (!equal)
                    break;
            }
            if (!equal)
                return false;

            // Runs only when every entry in the loop matched; it compares the typed properties,
            // the size and the entry count.
            return this.PropertiesEqual(other);
        }

        private static SprmCompareType GetCompareType(ushort code)
        {
            // Picks how two entries with the same code are compared. For example, 10814 gives
            // ByteValue, which matches GetByteValueOne reading that code as a byte. Any code not
            // listed falls back to a byte-by-byte comparison.
            switch (code)
            {
                case 2048:
                case 2049:
                case 2050:
                case 2054:
                case 2058:
                case 2101:
                case 2102:
                case 2103:
                case 2104:
                case 2105:
                case 2106:
                case 2107:
                case 2108:
                case 2132:
                case 2133:
                case 2136:
                case 2138:
                case 2140:
                case 2141:
                case 2165:
                case 2166:
                case 2178:
                case 10351:
                case 10835:
                case 18568:
                case 19041:
                    return SprmCompareType.Boolean;
                case 10764:
                case 10814:
                case 10818:
                case 10824:
                    return SprmCompareType.ByteValue;
                case 18527:
                case 18534:
                case 18541:
                case 18542:
                case 18547:
                case 18548:
                case 19009:
                case 34880:
                    return SprmCompareType.ShortValue;
                case 18501:
                case 18992:
                case 19011:
                case 19023:
                case 19024:
                case 19025:
                case 19038:
                    return SprmCompareType.UShortValue;
                case 18514:
                case 26736:
                    return SprmCompareType.UIntValue;
                case 26759:
                case 27139:
                    return SprmCompareType.IntValue;
                default:
                    return SprmCompareType.ByteArray;
            }
        }

        private bool PropertiesEqual(SprmSet other)
        {
            // Each line compares one getter on both sets and returns false at the first
            // difference. Because absent codes read as their defaults, a missing entry counts as
            // equal to one that holds the default value.
            if (this.IsFlagOne() != other.IsFlagOne()) return false;
            if (this.GetStyleIndex() != other.GetStyleIndex()) return false;
            if (this.GetColor() != other.GetColor()) return false;
            if (this.HasFormatting() != other.HasFormatting()) return false;
            if (this.GetUShortValueOne() != other.GetUShortValueOne()) return false;
            if (this.GetByteValueTwo() != other.GetByteValueTwo()) return false;
            if (this.GetUShortValueTwo() != other.GetUShortValueTwo()) return false;
            if (this.GetUShortValueThree() != other.GetUShortValueThree()) return false;
            if (this.GetUShortValueFour() != other.GetUShortValueFour()) return false;
            if (this.IsHidden() != other.IsHidden()) return false;
            if (this.IsFlagTwo() != other.IsFlagTwo()) return false;
            // GetSize and GetArrayCount also catch entries that exist only in the other set, which
            // the loop in ContentEquals never visits.
            if (this.GetSize() != other.GetSize()) return false;
            if (this.GetArrayCount() != other.GetArrayCount()) return false;
            if (this.IsFlagFour() != other.IsFlagFour()) return false;
            if (this.IsFlagFive() != other.IsFlagFive()) return false;
            if (this.HasRevision() != other.HasRevision()) return false;
            if (this.IsFlagThree() != other.IsFlagThree()) return false;
            if (this.GetByteValueOne() != other.GetByteValueOne()) return false;
            return true;
        }

        private bool SprmEquals(Sprm first, Sprm second, SprmCompareType compareType)
        {
            switch (compareType)
            {
                case SprmCompareType.Boolean:
                    return first.ᜉ() == second.ᜉ();

                case SprmCompareType.ByteArray:
                    {
                        // Arrays of different length never match; arrays of equal length must
                        // agree at every position.
                        if (first.ᜅ().Length != second.ᜅ().Length)
                        {
                            return false;
                        }
                        int i = 0;
                        while (i < first.ᜅ().Length)
                        {
                            if (first.ᜅ()[i] != second.ᜅ()[i])
                            {
                                return false;
                            }
                            i++;
                        }
                        return true;
                    }

                case SprmCompareType.ByteValue:
                    return first.icw() == second.icw();

                case SprmCompareType.IntValue:
                    return first.ᜑ() == second.ᜑ();

                case SprmCompareType.ShortValue:
                    return first.ᜐ() == second.ᜐ();

                case SprmCompareType.UIntValue:
                    return first.ᜋ() == second.ᜋ();

                case SprmCompareType.UShortValue:
                    return first.icx() == second.icx();
            }
            // Reached only for a compare type that no case handles, and such a pair counts as
            // unequal.
            return false;
        }
         #endregion
    }
