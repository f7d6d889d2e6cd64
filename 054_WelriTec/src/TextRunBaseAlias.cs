// Written from its callers: LayoutBlock.ComputeLineOffset MeasureContent names the layout's text run TextRunBase (the run a
// TextSegment is cut from, TextSegment.GetSourceItem()), the text widget interface the other renderings name ITextWidget.
global using TextRunBase = ITextWidget;
