using System;

namespace MellaRio
{
    /// <summary>
    /// Bit flags that may be combined, for example IncludeSubgroups | ExpandParent gives 0x3.
    /// </summary>
    [Flags]
    public enum ExpandCollapseFlags
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default = 0,
        /// <summary>
        /// 展开/折叠子组
        /// </summary>
        IncludeSubgroups = 0x1,
        /// <summary>
        /// 展开该组的一个级别。父级不能被折叠，默认显示
        /// </summary>
        ExpandParent = 0x2
    }
}
