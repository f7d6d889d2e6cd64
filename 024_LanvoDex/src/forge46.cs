internal partial class MinAspectRatioFilter : AspectRatioFilterBase, ICandidateFilter {
    public MinAspectRatioFilter(CssTokenReader name, CssTokenReader value) : base(name, value) {
        // The minimum is converted from the value token at construction, and IsAtLeast passes
        // candidates whose aspect ratio is greater than or equal to it.
        minimum = new Converter().Convert(value);
    }

    public override bool IsAtLeast(Candidate candidate) { return candidate.AspectRatio().Value() >= minimum.Value(); }
}

internal partial class MaxAspectRatioFilter : AspectRatioFilterBase, ICandidateFilter {
    public MaxAspectRatioFilter(CssTokenReader name, CssTokenReader value) : base(name, value) {
        maximum = new Converter().Convert(value);
    }

    /// <summary>
    /// Despite the shared method name, this filter passes candidates whose aspect ratio is less
    /// than or equal to the maximum.
    /// </summary>
    public override bool IsAtLeast(Candidate candidate) { return candidate.AspectRatio().Value() <= maximum.Value(); }
}

internal class OrderFilter : ComparableBase, ICandidateFilter {
    public OrderFilter(CssTokenReader name, CssTokenReader value) : base(name, value) {
        // Negative values are rejected when the filter is built.
        if (Value() < 0) {
            throw new InvalidOperandException(value);
        }
    }

    /// <summary>
    /// The name-only form uses 0.
    /// </summary>
    public OrderFilter(CssTokenReader name) : base(name, 0) {
    }

    public override bool Matches(Candidate candidate) {
        // A value of 0 matches any candidate whose order is above 0. Any other value requires an
        // exact match: a value of 3 passes only candidates whose order is 3.
        if (Value() == 0) {
            return candidate.Order().Value() > Value();
        }

        return candidate.Order().Value() == Value();
    }
}
