/*
 * Serves font data from an in-memory byte array, wrapping it in a new MemoryStream on each ᜁ call.
 * When the array is null, ᜀ is false and ᜂ reports length 0.
 */
using System.IO;

internal class MemoryFontSource : FontSource {
    private readonly byte[] data;

    public MemoryFontSource(byte[] data) {
        this.data = data;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] GetData() {
        return data;
    }

    public override Stream ᜁ() {
        return new MemoryStream(GetData());
    }

    public override int ᜂ() {
        return ᜀ() ? GetData().Length : 0;
    }

    public override bool ᜀ() {
        return GetData() != null;
    }
}
