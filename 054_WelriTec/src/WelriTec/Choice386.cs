/*
 * Names the values 0 through 23, then 196 through 243, then 255, each as an explicit int constant.
 * The declaration order is scrambled, so the listing is no guide to numeric order. The values 24
 * to 195 and 244 to 254 have no names.
 */
namespace WelriTec
{
	internal enum Choice386
	{
		Value16 = 16,
		Value19 = 19,
		Value10 = 10,
		Value1 = 1,
		Value20 = 20,
		Value2 = 2,
		Value6 = 6,
		Value11 = 11,
		Value8 = 8,
		Value23 = 23,
		Value12 = 12,
		Value22 = 22,
		Value5 = 5,
		Value0 = 0,
		Value14 = 14,
		Value17 = 17,
		Value18 = 18,
		Value13 = 13,
		Value7 = 7,
		Value15 = 15,
		Value21 = 21,
		Value4 = 4,
		Value9 = 9,
		Value3 = 3,
		/// <summary>
		/// From here the range 196 to 243 is listed in runs of six members stepping by 8, each run
		/// starting one higher than the last: 196, 204 through 236, then 197, 205 through 237.
		/// </summary>
		Value196 = 196,
		Value204 = 204,
		Value212 = 212,
		Value220 = 220,
		Value228 = 228,
		Value236 = 236,
		Value197 = 197,
		Value205 = 205,
		Value213 = 213,
		Value221 = 221,
		Value229 = 229,
		Value237 = 237,
		Value198 = 198,
		Value206 = 206,
		Value214 = 214,
		Value222 = 222,
		Value230 = 230,
		Value238 = 238,
		Value199 = 199,
		Value207 = 207,
		Value215 = 215,
		Value223 = 223,
		Value231 = 231,
		Value239 = 239,
		Value200 = 200,
		Value208 = 208,
		Value216 = 216,
		Value224 = 224,
		Value232 = 232,
		Value240 = 240,
		Value201 = 201,
		Value209 = 209,
		Value217 = 217,
		Value225 = 225,
		Value233 = 233,
		Value241 = 241,
		Value202 = 202,
		Value210 = 210,
		Value218 = 218,
		Value226 = 226,
		Value234 = 234,
		Value242 = 242,
		Value203 = 203,
		Value211 = 211,
		Value219 = 219,
		Value227 = 227,
		Value235 = 235,
		Value243 = 243,
		Value255 = 255
	}
}
