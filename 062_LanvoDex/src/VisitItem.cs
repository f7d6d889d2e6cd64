// Written from its callers: the item 062 Visitor visits (Visit(VisitItem), Process(VisitItem)); 015 ShapeNode and TableSource declare it under the name IListenerRegistry and implement it as Accept(Visitor) { visitor.Visit(this); }.
internal interface VisitItem
{
    void Accept(Visitor visitor);
}
