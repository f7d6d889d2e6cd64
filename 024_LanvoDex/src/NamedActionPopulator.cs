/// <summary>
/// Builds a lookup of integer keys by registering a fixed list of number pairs through AddMapping,
/// then fills the remaining keys from 32 through 255 with an empty-string value. The fill loop must
/// run after the explicit pairs, because it checks Mappings to skip keys already added; reversing
/// the order would give those keys the empty value first.
/// </summary>
internal class NamedActionPopulator : ActionTestBase
{
	public NamedActionPopulator()
	{
		AddMapping(141, 133);
		AddMapping(142, 134);
		AddMapping(143, 143);
		AddMapping(144, 144);
		AddMapping(157, 135);
		AddMapping(158, 150);
		AddMapping(159, 151);
		AddMapping(167, 193);
		AddMapping(180, 172);
		AddMapping(184, 203);
		AddMapping(185, 196);
		AddMapping(186, 194);
		AddMapping(188, 198);
		AddMapping(189, 199);
		AddMapping(190, 200);
		AddMapping(191, 201);
		AddMapping(272, 208);
		AddMapping(294, 213);
		AddMapping(295, 214);
		AddMapping(304, 239);
		AddMapping(305, 185);
		AddMapping(321, 241);
		AddMapping(322, 248);
		AddMapping(326, 250);
		AddMapping(327, 251);
		AddMapping(338, 234);
		AddMapping(339, 250);
		AddMapping(352, 235);
		AddMapping(353, 251);
		AddMapping(381, 174);
		AddMapping(382, 190);
		AddMapping(402, 166);
		AddMapping(710, 136);
		AddMapping(711, 207);
		AddMapping(728, 249);
		AddMapping(729, 250);
		AddMapping(730, 251);
		AddMapping(731, 252);
		AddMapping(732, 247);
		AddMapping(733, 189);
		AddMapping(960, 182);
		AddMapping(8211, 208);
		AddMapping(8212, 209);
		AddMapping(8216, 96);
		AddMapping(8216, 212);
		AddMapping(8216, 169);
		AddMapping(8216, 193);
		AddMapping(8217, 39);
		AddMapping(8217, 213);
		AddMapping(8217, 170);
		AddMapping(8217, 194);
		AddMapping(8220, 210);
		AddMapping(8221, 211);
		AddMapping(8222, 204);
		AddMapping(8226, 183);
		AddMapping(8230, 205);
		AddMapping(8249, 139);
		AddMapping(8250, 155);
		AddMapping(8260, 164);
		AddMapping(8355, 168);
		AddMapping(8364, 160);
		AddMapping(8482, 146);
		AddMapping(8486, 189);
		AddMapping(8706, 182);
		AddMapping(8710, 198);
		AddMapping(8719, 213);
		AddMapping(8721, 197);
		AddMapping(8722, 45);
		AddMapping(8730, 214);
		AddMapping(8734, 165);
		AddMapping(8747, 242);
		AddMapping(8776, 196);
		AddMapping(8800, 173);
		AddMapping(8804, 178);
		AddMapping(8805, 179);
		AddMapping(9674, 224);
		AddMapping(63193, 187);
		AddMapping(64257, 174);
		AddMapping(64258, 175);
		// Counting starts at 32, so keys below 32 receive no default entry; the loop stops once
		// num reaches 256, making 255 the last key filled.
		int num = 32;
		while (true)
		{
			if (num < 256)
			{
				// Keys already added above, such as 141 or 8216's range neighbours below 256, are
				// skipped, so each of them gets no second AddMapping call.
				if (Mappings.ContainsKey(num))
				{
					num++;
					continue;
				}
				// Any key from 32 to 255 not listed above, for example 32 or 145, gets an
				// empty-string value.
				AddMapping(num, "");
				num++;
				continue;
			}
			break;
		}
	}
}
