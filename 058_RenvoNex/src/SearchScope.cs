using Spire.License;

/// <summary>
/// hjr is -1, below the 0-based run. hle and hlf both equal 38, so converting 38 back to a name may
/// give either one.
/// </summary>
internal enum SearchScope
{
    hjr = -1,
    hjs = 0,
    hjt = 1,
    hju = 2,
    hjv = 3,
    hjw = 4,
    hjx = 5,
    hjy = 6,
    hjz = 7,
    hka = 8,
    hkb = 9,
    hkc = 10,
    hkd = 11,
    hke = 12,
    hkf = 13,
    hkg = 14,
    hkh = 15,
    hki = 16,
    hkj = 17,
    hkk = 18,
    hkl = 19,
    hkm = 20,
    hkn = 21,
    hko = 22,
    hkp = 23,
    hkq = 24,
    hkr = 25,
    hks = 26,
    hkt = 27,
    hku = 28,
    hkv = 29,
    hkw = 30,
    hkx = 31,
    hky = 32,
    hkz = 33,
    hla = 34,
    hlb = 35,
    hlc = 36,
    hld = 37,
    hle = 38,
    hlf = 38,
    // EncodingDescriptor(name, encoding)'s scope (assumed: no copy names it; the zero value, as an unset field).
    Default = hjs,
}
