// Written from its callers (session 28 MR210): other names under which FillStyle.cs, a second rendering of GradientFill.cs,
// and its holders name GradientFill's types, which stand once: the gradient's kind/flag set (BindingMode: Preset, OneColor,
// TwoColor, Pattern), the corner of a path gradient (ReasonKind), the fill placement (SizeMode: Linear, Radial, Rectangular,
// Path), the path rectangle (CellFormatSnapshot: Format and the four insets) and the linear fill (BorderStyle: Offset, the angle).
global using FrameKind = global::BindingMode;
global using HitZone = global::ReasonKind;
global using EdgeMode = global::SizeMode;
global using BoxLayout = global::CellFormatSnapshot;
global using AngleFill = global::BorderStyle;
