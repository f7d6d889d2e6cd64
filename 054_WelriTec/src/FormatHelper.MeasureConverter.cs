// The hex/colour text helper (WelriTec.9.cs FormatHelper, rendered as HexConverter.cs) under the name and member names the attribute readers use (MeasureConverter).
global using MeasureConverter = FormatHelper;

internal partial class FormatHelper
{
	internal static string dij(System.Drawing.Color A_0) { return ColorToHex(A_0); }
	internal static int dim(string A_0) { return ParseValue(A_0); }
	internal static int din(string A_0) { return ParseHex(A_0); }
	internal static int dio(string A_0) { return ParseHexInt32(A_0); }
	internal static System.Drawing.Color dip(string A_0) { return ParseColor(A_0); }
}
