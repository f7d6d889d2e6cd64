    /// <summary>
    /// Represents a media filter by width.
    /// </summary>
    internal class MinWidthCondition : ComparisonBase
    {
        public MinWidthCondition(ComponentValue2 A_0, ComponentValue2 A_1)
            : base(A_0, A_1)
        {
        }

        /// <summary>
        /// Check if the filter passes for the given query and context.
        /// </summary>
        public override bool __n5feceb66ffc86f38d952786c(LayoutContext A_0)
        {
            return lqr().jkr() >= A_0.ypp().Width;
        }
    }
