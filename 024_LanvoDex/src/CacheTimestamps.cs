/*
 * Holds a creation time, an update time and a level, and writes each one into a PdfDictionary
 * whenever it is set. The dictionary is exposed through the IActionCollection interface member.
 * Both timestamps start at the current local time.
 */
using System;

internal class CacheTimestamps : IActionCollection {
    private int level = 0;
    private System.DateTime createdAt = System.DateTime.Now;
    private System.DateTime updatedAt = System.DateTime.Now;
    private PdfDictionary dictionary = new PdfDictionary();

    /// <summary>
    /// The constructor assigns through the setters rather than the fields, so both timestamps are
    /// also written into the dictionary.
    /// </summary>
    public CacheTimestamps() {
        CreatedAt = System.DateTime.Now;
        UpdatedAt = System.DateTime.Now;
    }

    public System.DateTime CreatedAt {
        get {
            return createdAt;
        }
        set {
            createdAt = value;
            dictionary.jrl(spr2538.sol(""), value);
        }
    }

    public System.DateTime UpdatedAt {
        get {
            return updatedAt;
        }
        set {
            updatedAt = value;
            dictionary.jrl(spr2538.sol(""), value);
        }
    }

    internal int Level {
        get {
            return level;
        }
        set {
            // The dictionary is written only when the value changes, so setting 0 on a new
            // instance adds no level entry.
            if (level != value) {
                level = value;
                dictionary.jrl(spr2538.sol(""), level);
            }
        }
    }

    IVisibility IActionCollection.__n6b86b273ff34fce19d6b804e {
        get {
            return dictionary;
        }
    }
}
