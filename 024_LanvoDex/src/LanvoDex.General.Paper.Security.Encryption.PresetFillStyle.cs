/*
 * Builds one static slot table of CategoryDataSet entries once per type. Each instance picks the
 * entry that slots.ᜁ returns for context.ᜉ() and passes it to the inherited ᜀ.
 */
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class PresetFillStyle : FillStyle
{
    private static readonly SlotList slots;

    #region 构造函数

    static PresetFillStyle()
    {
        slots = new SlotList();

        slots.ᜀ(1, new CategoryDataSet(null, null, null));

        slots.ᜀ(33, new CategoryDataSet(null, new bbp(0, ThemeColor.Dark1, ColorMath.ᜁ(20.0)), null));

        // Fills consecutive slots starting at 35, one per ColorMath.idb entry, e.g. 35, 36 and 37
        // for three entries.
        for (int i = 0; i < ColorMath.idb.Length; i++)
        {
            slots.ᜀ(35 + i, new CategoryDataSet(null, new bbp(0, ColorMath.idb[i], ColorMath.ᜁ(20.0)), null));
        }

        slots.ᜀ(41, new CategoryDataSet(null, new bbp(0, ThemeColor.Dark1, ColorMath.ᜁ(95.0)), null));
    }

    /// <summary>
    /// 初始化<see cref="PresetFillStyle"/>类的新实例。
    /// </summary>
    /// <param name="context">The context.</param>
    public PresetFillStyle(RenderContext3 context) : base(context)
    {
        ᜀ(slots.ᜁ(context.ᜉ()));
    }

    #endregion
}
