// Names the renderings give the page canvas, the colour rule and the renderer spr᪼ (WT38 S21): one class each, joined by alias.
global using et = ClipController;
global using cq = BackgroundPainter;
global using DrawContext = spr᪼;
