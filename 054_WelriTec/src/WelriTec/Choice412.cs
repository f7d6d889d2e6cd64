/*
 * ValueMinus1 is -1, so Value0 to Value4 count up as 0 to 4, and the remaining members are
 * explicit, from 160 through 182.
 */
namespace WelriTec
{
	internal enum Choice412
	{
		ValueMinus1 = -1,
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value160 = 160,
		/// <summary>
		/// Shares 160 with Value160, so the two names compare equal.
		/// </summary>
		Value160Alt = 160,
		Value161 = 161,
		Value162 = 162,
		Value163 = 163,
		Value164 = 164,
		Value165 = 165,
		Value166 = 166,
		Value167 = 167,
		Value168 = 168,
		Value169 = 169,
		Value170 = 170,
		Value171 = 171,
		Value172 = 172,
		Value173 = 173,
		Value174 = 174,
		Value175 = 175,
		Value176 = 176,
		Value177 = 177,
		Value178 = 178,
		Value179 = 179,
		Value180 = 180,
		Value181 = 181,
		Value182 = 182
	}
}
