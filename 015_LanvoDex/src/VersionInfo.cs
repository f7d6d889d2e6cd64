/*
 * Holds a label and an integer revision. They come either from text of exactly two space-separated
 * tokens, label first, or from a label and a revision given directly. Parts derives integer codes
 * from the label through GlyphList.GetCodes on each call; Major is its first element and HasParts
 * tells whether there is more than one.
 */
using System;
using LanvoDex.Actions;

internal class VersionInfo
{
	private String label;
	private int revision;

	public VersionInfo(String text)
	{
		int stringIndex = 1;
		String[] tokens = text.Split(new char[]
			   {
				   ' '
			   });
		// Splitting on a single space keeps empty tokens, so a doubled or leading space gives more
		// than two tokens and throws; for "1.2 5" the label is "1.2" and the revision is 5.
		if (tokens.Length != 2)
		{
			throw new ArgumentException(String.Format(PdfNamedAction.DecodeString("杅晲渵汯敳漮杫敨数杗漱浾景潒漌潆潅獒獗景檮楐瑓敥渠楆煌潕潑楃潠杬敨数慃橬漱浾景潆湐捏捒煜杖歠橘排祆潳潂畗景獓楠慃橬慃橬煅湜潌錍剫楐瑓敥淠楂汯敥渠杫潕捒漌浾楐湓浾歮祴潴獐楁湐歮祴潴湐䌠橧潊琨寸敓潴渠晨潨敤慬捫潥浾楐湴景漌潆潅獒獗景檮楐瑓敥瀠晷尺慤昶橫昶⸌楊潬杅晲渵档數楗渠档煜杖歠橮獅浟獡慓獡存映橗项浯湉扴湥䔠慤昶橫昶档數楗渠档煜杖歠橮獅浟⼼楊潬杅晲吵数裾昲橫昶⸌楊潬杅晲獓獣杖歠橮獅浟煅湜潌錍剫楐瑓敥瀠晷尺慤昶橫昶档數楗渠档煜杖歠橮獅浟檯扟捻捇橬煅湜潌錍剫楐瑓敥淠楂汯敥渠杫潕捒漌浾楐湓浾歮祴潴獐楁湐歮祴潴映橗项潌敳䌠橧⼼楊潬杅晲⹣潢各呆慧楊桽浟捹漌⤺推数紿昲橫昶⸌楊潬杅晲帮敦橮獅浟⼰楊潬杅晲渵档數楗渠档煜杖歠橮獅浟囯捞利橇煅湜潌錍剫楐瑓敥瀠晷尺慤昶橫昶档數楗渠档煜杖歠橮獅浟囯捞利橇⮼楊潬敮塹獍景汬扱籫", stringIndex), text));
		}
		this.SetLabel(tokens[0]);
		// A second token that is not a number makes int.Parse throw.
		this.SetRevision(int.Parse(tokens[1]));
	}

	public VersionInfo(String label, int revision)
	{
		int stringIndex = 6;
		this.SetLabel(label);
		// Only this constructor checks the label: it throws when the first code is 0, and the
		// revision is set only after the check passes.
		if (this.Major() == 0)
		{
			throw new ArgumentException(PdfNamedAction.DecodeString("楖潊牫汯晩楳摬汲硦汬村档杫灡硨漻杗汑楐潘汻楐漫杌牑汬杌楁杗灡瑦景潆潅獒獗景檮楐瑓敥渠杫敨数湳景獐楠捨景獒楠捨景牗摰極湳景獐楠捺牑摥慬敤晬慵瑮湡景獓獣杖歠橮獅浟獓敤硬獃瑲杯潪捤楐湴景漌潆潅獒獗景檮楐瑓敥瀠晷尺慤昶橫昶档數楗渠档煜杖歠橮獅浟獓敤硬獃瑲杯潪捤楐湴景漌潆潅獒獗景檮楐瑓敥瀠晷尺慤昶橫昶纱慥数浳楐瑓敥淠楂汯敥渠杫潕捒漌浾楐湔牅潟敹景獗獡桬潳浜獃瑲杯潪捤楐湳景獆楠橬湆橯⹣潢各呆慧楊桽浟捹漌⤺推数紿昲橫昶⸌楊潬杅晲帮敦橮獅浟⼼楊潬杅晲渵档數楗渠档煜杖歠橮獅浟獓敤硬獃瑲杯潪捤楐湴景漌潆潅獒獗景檮楐瑓敥瀠晷尺慤昶橫昶档數楗渠档煜杖歠橮獅浟⼼楊潬杅晲吵数裾昲橫昶⸌楊潬杅晲渵档數楗渠档煜杖歠橮獅浟獒敩琲湥档數楗渠档煜杖歠橮獅浟煅湜潌錍剫楐瑓敥淠楂汯敥渠杫潕捒漌浾楐湓浾歮祴潴獐楁湐歮祴潴湐䌠橧潊琨湔橯⸌楊潬敮塹獍景汬扱籫", stringIndex));
		}
		this.SetRevision(revision);
	}

	#region Properties

	public String Label()
	{
		String result;

		result = label;

		return result;
	}

	private void SetLabel(String value)
	{
		label = value;
	}

	public int Revision()
	{
		return revision;
	}

	private void SetRevision(int value)
	{
		revision = value;
	}

	public bool HasParts()
	{
		return Parts().Length > 1;
	}

	public int Major()
	{
		return Parts()[0];
	}

	public int[] Parts()
	{
		return GlyphList.GetCodes(Label());
	}

	#endregion
}
