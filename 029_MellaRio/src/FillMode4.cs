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
}
