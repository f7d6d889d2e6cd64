internal enum Orientation4
{
  Horizontal,
  Vertical,
  Diagonal,
  // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
  Circle = 3,
  Rectangle = 4,
  Shape = 5,
  Stacked = 6
}
