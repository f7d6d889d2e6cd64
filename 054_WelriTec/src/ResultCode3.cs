/// <summary>
/// Names integer result codes 640–648 and 700–703, each member's name matching its value.
/// </summary>
internal enum ResultCode3 : int
{
	Code640 = 640,
	Code641 = 641,
	Code642 = 642,
	Code643 = 643,
	Code644 = 644,
	Code645 = 645,
	Code646 = 646,
	Code647 = 647,
	Code648 = 648,
	Code700 = 700,
	Code701 = 701,
	Code702 = 702,
	Code703 = 703,
}
