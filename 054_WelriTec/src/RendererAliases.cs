// Names the renderings give the page canvas, the colour rule and the renderer spr᪼: one class each, joined by alias.
global using et = ClipController;
global using cq = BackgroundPainter;
#if WELRITEC_UNREACHED_SPR_RENDERERS // the renderer spr᪼ is out (named by no built code)
global using DrawContext = spr᪼;
#endif
