// Alias of the child list of a layout block: ElementList (055 TordeVio.cs, under #if, with its written list half, out)
// is ChildItemList, the list LayoutBlock's children field holds where its out twin LayoutElement held an ElementList.
global using ElementList = ChildItemList;
