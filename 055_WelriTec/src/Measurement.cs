/*
 * Holds float positions and state flags for one item and orders items by the whole-number distance
 * between Origin and Extent. RangeSpan and OffsetSpan are computed on first read and cached, so
 * they keep the positions of that moment; Flagged mixes a stored flag with a rule on Origin and
 * Extent.
 */
using System;

internal class Measurement : IComparable {
    private float origin;

    private float extent;

    private float anchor;

    private float lead;

    private float trail;

    private float offset;

    private float scale;

    /// <summary>
    /// int.MinValue marks RangeSpan as not yet computed; after the first read, changing Origin or
    /// Extent does not update it.
    /// </summary>
    private int rangeSpan = int.MinValue;

    /// <summary>
    /// Same marker for OffsetSpan, also not reset when Origin or Offset change.
    /// </summary>
    private int offsetSpan = int.MinValue;

    private int rank;

    private bool isLocked;

    private bool isHidden;

    private bool isReadOnly;

    private bool isSelected;

    private bool flagged;

    private bool isDirty;

    private bool isEnabled;

    public float Lead {
        get {
            return lead;
        }
        set {
            lead = value;
        }
    }

    public float Trail {
        get {
            return trail;
        }
        set {
            trail = value;
        }
    }

    public float Offset {
        get {
            return offset;
        }
        set {
            offset = value;
        }
    }

    public float Scale {
        get {
            return scale;
        }
        set {
            scale = value;
        }
    }

    public float Origin {
        get {
            return origin;
        }
        set {
            origin = value;
        }
    }

    public float Extent {
        get {
            return extent;
        }
        set {
            extent = value;
        }
    }

    public float Anchor {
        get {
            return anchor;
        }
        set {
            anchor = value;
        }
    }

    public bool IsLocked {
        get {
            return isLocked;
        }
        set {
            isLocked = value;
        }
    }

    public int Rank {
        get {
            return rank;
        }
        set {
            rank = value;
        }
    }

    public bool IsDirty {
        get {
            return isDirty;
        }
        set {
            isDirty = value;
        }
    }

    public bool IsEnabled {
        get {
            return isEnabled;
        }
        set {
            isEnabled = value;
        }
    }

    public bool Flagged {
        get {
            // Reads true whenever Origin is at most 0 and Extent is positive, whatever the stored
            // flag.
            if (!flagged && Origin <= 0f && Extent > 0f) {
                return true;
            }

            // Also true when Origin is positive and Extent exceeds it by more than 1: Origin 2
            // with Extent 3.5 gives true, with Extent 3 it falls back to the stored flag.
            if (Origin > 0f && Extent - Origin > 1f) {
                return true;
            }

            return flagged;
        }
        set {
            flagged = value;
        }
    }

    public bool IsZeroSpan {
        get {
            // Scale, Anchor, Lead and Trail play no part in this test.
            return origin == 0f && extent == 0f && Offset == 0f;
        }
    }

    public bool IsHidden {
        get {
            return isHidden;
        }
        set {
            isHidden = value;
        }
    }

    public bool IsReadOnly {
        get {
            return isReadOnly;
        }
        set {
            isReadOnly = value;
        }
    }

    public bool IsSelected {
        get {
            return isSelected;
        }
        set {
            isSelected = value;
        }
    }

    internal int RangeSpan {
        get {
            if (rangeSpan == int.MinValue) {
                // The cast truncates: Origin 1 and Extent 4.7 give Abs(-3.7), stored as 3.
                rangeSpan = (int)Math.Abs(Origin - Extent);
            }

            return rangeSpan;
        }
    }

    internal int OffsetSpan {
        get {
            if (offsetSpan == int.MinValue) {
                offsetSpan = (int)Math.Abs(Origin - Offset);
            }

            return offsetSpan;
        }
    }

    public int CompareTo(object other) {
        // A null argument gets past the cast and fails on RangeSpan; an object of another type
        // throws InvalidCastException.
        Measurement obj = (Measurement)other;
        return RangeSpan.CompareTo(obj.RangeSpan);
    }
}
