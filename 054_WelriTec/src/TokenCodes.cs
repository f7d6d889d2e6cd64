/// <summary>
/// Groups named integer constants, each name matching its own value, in runs from 320 to 340, then
/// 508, 1024, 1151 and 1271 to 1279, with gaps. The private constructor prevents instances, so the
/// values are only read as constants.
/// </summary>
internal class TokenCodes
{
	internal const int Token320 = 320;

	internal const int Token321 = 321;

	internal const int Token322 = 322;

	internal const int Token323 = 323;

	internal const int Token327 = 327;

	internal const int Token328 = 328;

	internal const int Token329 = 329;

	internal const int Token330 = 330;

	internal const int Token331 = 331;

	internal const int Token332 = 332;

	internal const int Token333 = 333;

	internal const int Token334 = 334;

	internal const int Token339 = 339;

	internal const int Token340 = 340;

	internal const int Token508 = 508;

	internal const int Token1024 = 1024;

	internal const int Token1151 = 1151;

	internal const int Token1271 = 1271;

	internal const int Token1272 = 1272;

	internal const int Token1273 = 1273;

	internal const int Token1276 = 1276;

	internal const int Token1277 = 1277;

	internal const int Token1278 = 1278;

	internal const int Token1279 = 1279;

	private TokenCodes()
	{
	}
}
