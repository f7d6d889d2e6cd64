/// <summary>
/// Nine variants numbered in order from 0 to 8; Variant0 is the zero value.
/// </summary>
internal enum Encoding2 : int {
    Variant0 = 0,
    Variant1 = 1,
    Variant2 = 2,
    Variant3 = 3,
    Variant4 = 4,
    Variant5 = 5,
    Variant6 = 6,
    Variant7 = 7,
    Variant8 = 8,
}
