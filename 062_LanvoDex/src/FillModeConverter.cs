/*
 * Maps the metafile player's fill mode values onto the System.Drawing.Drawing2D FillMode used by
 * GDI+ paths.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class FillModeConverter
{
	internal static FillMode ToFillMode(GdiFillMode mode)
	{
		switch (mode)
		{
		case GdiFillMode.Winding:
			return FillMode.Winding;
		case GdiFillMode.Alternate:
			return FillMode.Alternate;
		// Any other value, such as an undefined number cast to the enum, throws
		// InvalidOperationException with the mode formatted into the message.
		default:
			throw new InvalidOperationException(string.Format(PdfNamedAction.DecryptString("㔖灨牣睯慤⹎潣汬丣獪䄠志浤p\"敧䙤潩䕭畭⠀ⴀ’⽿਼a|d⌤ⴀ慆楬摮据獩敟灯䌀浯楰汩好晥ਤ獔鄠摡牯楯ㅹ⽅ܼ昀楩戠捹晥戠•ⰱ愠整汣瑩祩ܮ瑏獩湥慭⥬ㄦ⸠੡ㄠ਼獔狠楴桴晲⁴浔瑥慡敲⁰潦⁲敧桴㨠楡浭獯楴泠楡灮牯扯汯楤敧洯灡汦⁡潦⁲甠湩瑥਻潆⁲湩楳杹湵̀ⴀ†‧㴀㠀〸…‧潦⁲㉴桔獭‧潦⁲敬字慮愠┢嶠牐睯ਠഊ", 1), mode));
		}
	}
}
