// 015 FenteRa_2_.cs's scrambled names on the face's 'OS/2' table (ActionCollection2.Action): aacy() the typographic line gap, aacz() the
// Windows ascent, aada() the Windows descent (024 TrueTypeMetrics, the same metrics provider, reads TypoLineGap/WinAscent/WinDescent from
// the OS/2 table with the same fallbacks; the three names follow the fields' order typoLineGap, winAscent, winDescent).
internal partial class Os2Table
{
    public short aacy() { return GetTypoLineGap(); }

    public ushort aacz() { return GetWinAscent(); }

    public ushort aada() { return GetWinDescent(); }
}
