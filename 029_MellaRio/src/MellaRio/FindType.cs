using System;

namespace MellaRio
{
    /// <summary>
    /// Bit flags. Several search kinds can be combined; for example, Text | Number gives 0x11.
    /// There is no zero member.
    /// </summary>
    [Flags]
    public enum FindType
    {
        /// <summary>
        /// 文本
        /// </summary>
        Text = 0x1,
        /// <summary>
        /// 公式
        /// </summary>
        Formula = 0x2,
        /// <summary>
        /// 公式字符串值
        /// </summary>
        FormulaStringValue = 0x4,
        /// <summary>
        /// 错误
        /// </summary>
        Error = 0x8,
        /// <summary>
        /// 数字
        /// </summary>
        Number = 0x10,
        /// <summary>
        /// 公式值
        /// </summary>
        FormulaValue = 0x20
    }
}
