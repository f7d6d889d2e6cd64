/*
 * Keeps a settings record whose options word packs three small modes and five flags, plus an
 * identifier, two values and a unit. ReadFrom and WriteTo walk the same sequence of ushort and
 * uint fields; slots with no backing field are discarded on read and written as fixed values.
 */
using System.IO;

internal class SettingsRecord {
    /// <summary>
    /// 6160 is 0x1810, so by default ModeC reads 1, OptionD and OptionE read true and every other
    /// mode and option reads 0 or false.
    /// </summary>
    private ushort options = 6160;

    private ushort identifier;

    private uint firstValue;

    private uint secondValue;

    private uint unit = 1440u;

    internal byte ModeA {
        get {
            return (byte)(options & 3);
        }
        set {
            // The new value is ORed in without masking, so it must fit in two bits (0 to 3) or it
            // changes the neighbouring fields.
            options = (ushort)((options & 0xFFFC) | value);
        }
    }

    internal byte ModeB {
        get {
            return (byte)((options & 0xC) >> 2);
        }
        set {
            options = (ushort)((options & 0xFFF3) | (value << 2));
        }
    }

    internal byte ModeC {
        get {
            // ModeC uses bits 4 to 6; bit 7 and bits 13 to 15 have no property but are stored and
            // written back as part of options.
            return (byte)((options & 0x70) >> 4);
        }
        set {
            options = (ushort)((options & 0xFF8F) | (value << 4));
        }
    }

    internal bool OptionA {
        get {
            return (options & 0x100) >> 8 != 0;
        }
        set {
            options = (ushort)((options & 0xFEFF) | (value ? 256 : 0));
        }
    }

    internal bool OptionB {
        get {
            return (options & 0x200) >> 9 != 0;
        }
        set {
            options = (ushort)((options & 0xFDFF) | (value ? 512 : 0));
        }
    }

    internal bool OptionC {
        get {
            return (options & 0x400) >> 10 != 0;
        }
        set {
            options = (ushort)((options & 0xFBFF) | (value ? 1024 : 0));
        }
    }

    internal bool OptionD {
        get {
            return (options & 0x800) >> 11 != 0;
        }
        set {
            options = (ushort)((options & 0xF7FF) | (value ? 2048 : 0));
        }
    }

    internal bool OptionE {
        get {
            return (options & 0x1000) >> 12 != 0;
        }
        set {
            options = (ushort)((options & 0xEFFF) | (value ? 4096 : 0));
        }
    }

    internal ushort Identifier {
        get {
            return identifier;
        }
        set {
            identifier = value;
        }
    }

    internal uint FirstValue {
        get {
            return firstValue;
        }
        set {
            firstValue = value;
        }
    }

    internal uint SecondValue {
        get {
            return secondValue;
        }
        set {
            secondValue = value;
        }
    }

    internal uint Unit {
        get {
            return unit;
        }
        set {
            unit = value;
        }
    }

    internal SettingsRecord() {
    }

    internal void ReadFrom(Stream stream) {
        options = sprᶑ.ᜅ(stream);
        // This ushort is read and dropped; WriteTo puts 0 in its place.
        sprᶑ.ᜅ(stream);
        identifier = sprᶑ.ᜅ(stream);
        firstValue = sprᶑ.ᜃ(stream);
        secondValue = sprᶑ.ᜃ(stream);
        // Four uints are skipped here; WriteTo replaces them with 120, 120, 0 and 0.
        sprᶑ.ᜃ(stream);
        sprᶑ.ᜃ(stream);
        sprᶑ.ᜃ(stream);
        sprᶑ.ᜃ(stream);
        unit = sprᶑ.ᜃ(stream);
    }

    internal void WriteTo(Stream stream) {
        sprᶑ.ᜀ(stream, options);
        sprᶑ.ᜀ(stream, (ushort)0);
        sprᶑ.ᜀ(stream, identifier);
        sprᶑ.ᜀ(stream, firstValue);
        sprᶑ.ᜀ(stream, secondValue);
        sprᶑ.ᜀ(stream, 120u);
        sprᶑ.ᜀ(stream, 120u);
        sprᶑ.ᜀ(stream, 0u);
        sprᶑ.ᜀ(stream, 0u);
        sprᶑ.ᜀ(stream, unit);
    }
}
