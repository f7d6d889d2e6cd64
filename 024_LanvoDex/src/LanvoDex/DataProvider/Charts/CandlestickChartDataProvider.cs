/*
 * Supplies a candlestick chart provider whose colors keep their red, green and blue channels but
 * take an alpha derived from the current theme's chart opacity.
 */
namespace LanvoDex.DataProvider.Charts
{
    internal class CandlestickChartDataProvider : ChartProviderBase
    {
        public override ChartColor ConvertColor(ChartColor clr)
        {
            // The opacity is scaled by 255 before conversion, so an opacity of 0.5 passes 127.5 to
            // ConvertAlphaValue.
            return new ChartColor(clr.GetR(), clr.GetG(), clr.GetB(), ColorUtils.ConvertAlphaValue(255d * this.GetCurrentTheme().GetChartOpacity()));
        }
        protected override ChartProviderBase CreateInstance()
        {
            return new CandlestickChartDataProvider();
        }

    }
}
