/*
 * Builds a 16-byte packet tagged 2057. Init allocates the data and fills its fixed bytes, and
 * bytes 4–5 depend on whether the session is RotatedListWithHeaders. The kind constructor then
 * sets bytes 2–3 from the sheet kind and the session-only constructor sets them to 5. WriteCounter
 * can later replace bytes 12–15.
 */
using System;
using System.Text;
using System.Windows;

internal class CipherHeader : PacketBase {
    internal CipherHeader(BoundSheetType kind, Session session) {
        Init(session);
        ApplyKind(kind);
        // This runs after Init, so it replaces the 4 that Init wrote to byte 13.
        data[13] = 3;
    }

    private void Init(Session session) {
        Tag(2057);
        Size(16);
        // Every other write indexes into this array, so each constructor must call Init before
        // touching bytes.
        data = new byte[16];
        data[1] = 6;
        
        if(session != Session.RotatedListWithHeaders) {
            data[4] = 23;
            data[5] = 25;
        }
        else {
            data[4] = 124;
            data[5] = 32;
        }
        
        data[6] = 205;
        data[7] = 7;
        data[8] = 201;
        data[9] = 192;
        data[12] = 6;
        data[13] = 4;
    }

    internal CipherHeader(Session session) {
        Init(session);
        data[2] = 5;
        data[3] = 0;
    }

    /// <summary>
    /// Unlisted kinds fall back to the same code as Worksheet, 16.
    /// </summary>
    private void ApplyKind(BoundSheetType kind) {
        switch (kind) {
            case BoundSheetType.Worksheet:
                data[2] = 16;
                data[3] = 0;
                break;
            case BoundSheetType.Chart:
                data[2] = 32;
                data[3] = 0;
                break;
            case BoundSheetType.Macro:
                data[2] = 64;
                data[3] = 0;
                break;
            default:
                data[2] = 16;
                data[3] = 0;
                break;
        }
    }

    /// <summary>
    /// This overwrites bytes 12–15 with the counter's BitConverter bytes, replacing the 6 and the 4
    /// or 3 that the constructors placed in bytes 12–13.
    /// </summary>
    internal void WriteCounter(int counter) {
        Array.Copy(BitConverter.GetBytes(counter), 0, data, 12, 4);
    }
}
