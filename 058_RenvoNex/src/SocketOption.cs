/// <summary>
/// Explicit option codes, declared out of numeric order; the values are sparse, ranging from 0 to
/// 4354, so only the listed numbers have names.
/// </summary>
internal enum SocketOption
{
    Option2 = 2,
    Option3 = 3,
    Option4 = 4,
    Option5 = 5,
    Option6 = 6,
    Option7 = 7,
    Option10 = 10,
    Option11 = 11,
    Option20 = 20,
    Option31 = 31,
    Option30 = 30,
    Option64 = 64,
    Option72 = 72,
    Option251 = 251,
    Option253 = 253,
    Option254 = 254,
    Option258 = 258,
    Option4098 = 4098,
    Option4099 = 4099,
    Option4100 = 4100,
    Option4101 = 4101,
    Option4102 = 4102,
    Option4103 = 4103,
    Option4116 = 4116,
    Option4127 = 4127,
    Option4126 = 4126,
    Option4160 = 4160,
    Option4168 = 4168,
    Option4354 = 4354,
    /// <summary>
    /// Options 0, 1 and 13 are declared last but keep their explicit values, because declaration
    /// order does not affect them.
    /// </summary>
    Option0 = 0,
    Option1 = 1,
    Option13 = 13,
}
