internal enum Orientation4
{
  Horizontal,
  Vertical,
  Diagonal,
}
