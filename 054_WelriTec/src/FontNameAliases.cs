// Names the other renderings (cj/ck, ParagraphLayouter) give the run font, its builder, the laid-out block, its page, the family metrics and the tolerant comparer: one class each, joined by alias.
global using __ndf9c5f253ebabc29df565b46 = ResolvedFont;
global using ew = FontBuilder;
global using spr᪁ = LayoutBlock;
global using spr᪃ = LayoutBlock;
global using RenderFont = ResolvedFont;
global using t = FloatComparer;
global using sprⅸ = PageLayoutCalculator;
global using eu = FontBuilder;
global using FamilyMetrics = FontFamilyMetrics;
