    /// <summary>
    /// Represents a media filter by media type.
    /// </summary>
    internal class ScanTypeSelector : MatcherBase, ICondition
    {
        public ScanTypeSelector(ComponentValue2 A_0, ComponentValue2 A_1)
            : base(A_0, A_1)
        {
            addu = EnumParsers.woq<LanvoDex.General.Paper.Css.ScanType>().__n5feceb66ffc86f38d952786c(A_1.ykx());
        }

        /// <summary>
        /// Check if the filter passes for the given query and context.
        /// </summary>
        public override bool __n5feceb66ffc86f38d952786c(LayoutContext A_0)
        {
            return (addu == A_0.ypt());
        }
    }
