internal enum FillMode4
{
  Solid,
  Pattern,
  Gradient,
  Texture,
  Picture,
  Hatch,
  Shadow,
  Blend,
  Unknown = 2147483647,
  // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
  InvalidArgument = 8,
  InvalidLength = 9,
  InvalidScope = 10,
  Success = 11,
  UnsupportedAlgorithm = 12
}
