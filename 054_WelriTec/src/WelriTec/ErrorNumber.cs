/*
 * Error numbers whose values equal the numbers in their names, in two runs, 704 to 730 and 763 to
 * 767. Values 731 to 762, and any value below 704, name no member, so Enum.IsDefined is false for
 * them and default(ErrorNumber), which is 0, names none.
 */
namespace WelriTec
{
    internal enum ErrorNumber : int
    {
        Error704 = 704,
        Error705 = 705,
        Error706 = 706,
        Error707 = 707,
        Error708 = 708,
        Error709 = 709,
        Error710 = 710,
        Error711 = 711,
        Error712 = 712,
        Error713 = 713,
        Error714 = 714,
        Error715 = 715,
        Error716 = 716,
        Error717 = 717,
        Error718 = 718,
        Error719 = 719,
        Error720 = 720,
        Error721 = 721,
        Error722 = 722,
        Error723 = 723,
        Error724 = 724,
        Error725 = 725,
        Error726 = 726,
        Error727 = 727,
        Error728 = 728,
        Error729 = 729,
        Error730 = 730,
        Error763 = 763,
        Error764 = 764,
        Error765 = 765,
        Error766 = 766,
        Error767 = 767
    }
}
