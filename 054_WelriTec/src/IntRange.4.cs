/// <summary>
/// Half-open integer range in which Contains accepts values from Start up to but excluding End. For
/// example, 2..5 contains 2, 3 and 4. Length is End minus Start, and IsEmpty tests the two for
/// equality. The bounds are never ordered, so an inverted range yields a negative Length.
/// </summary>
internal class IntRange {

    private int start;

    private int end;

    internal IntRange() {

    }

    internal IntRange(int start, int end) {

        this.start = start;

        this.end = end;
    }

    internal bool Contains(int value) {

        return value >= this.start && value < this.end;
    }

    internal bool IsEmpty() {

        bool return_value = this.start == this.end;

        return return_value;
    }

    internal int Start {

        get {

            int return_value = this.start;

            return return_value;
        }

        set {

            this.start = value;
        }
    }

    internal int End {

        get {

            int return_value = this.end;

            return return_value;
        }

        set {

            this.end = value;
        }
    }

    internal int Length {

        get {

            return this.end - this.start;
        }
    }
}
