/// <summary>
/// Turns theme fonts, theme colours and integer indexes into concrete font names, pens, theme slots
/// and line formats through overloaded lookups.
/// </summary>
interface IThemeResolver
{
  string Resolve (LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeFont font
  );
  Pen2 Resolve (LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor color
  );
  ThemeSlot Resolve (int index
  );
  ThemeSlot FindIndex (int index
  );
  LineFormat ResolveValue (int index
  );
}
