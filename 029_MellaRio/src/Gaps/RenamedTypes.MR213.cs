// Written from its callers (session 29 MR213): FillStyle, the name under which StyleSource2's line fill still names the
// gradient fill; FillStyle.cs was a second rendering of GradientFill.cs (out, with its stop list StyleCollection3,
// ColorEntry and the preset table reader PaletteBuilder). Drop this line once StyleSource2 names GradientFill.
global using FillStyle = global::GradientFill;
