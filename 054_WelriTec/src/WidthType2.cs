// WidthType2: the preferred-width unit under another name; it is FtsWidth (None/Auto/Percentage/Point), the unit PreferredWidth stores.
global using WidthType2 = WelriTec.FtsWidth;
