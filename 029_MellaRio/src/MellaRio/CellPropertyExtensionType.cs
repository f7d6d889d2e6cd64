/*
 * Cell property extension kinds with fixed hexadecimal values from 0x04 to 0x0F.
 */
namespace MellaRio
{
    public enum CellPropertyExtensionType
    {
        ForeColor				=   0x00000004,
        BackColor				=	0x00000005,
        GradientFill			=	0x00000006,
        TopBorderColor			=	0x00000007,
        BottomBorderColor		=	0x00000008,
        LeftBorderColor			=	0x00000009,
        RightBorderColor		=	0x0000000A,
        DiagonalCellBorder		=	0x0000000B,
        /// <summary>
        /// 0x0C is skipped, so TextColor is 0x0D rather than directly following DiagonalCellBorder.
        /// </summary>
        TextColor				=	0x0000000D,
        FontScheme				=	0x0000000E,
        TextIndentationLevel	=	0x0000000F
    }
}
