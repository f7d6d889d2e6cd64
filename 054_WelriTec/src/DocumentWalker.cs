/*
 * Pairs start markers with later end containers and wraps the document objects between each pair
 * in that marker's element. Markers go onto an open stack, either directly or queued with AddNode
 * until the next container flushes them. TraverseContainer pairs the newest open marker with a
 * container, and ProcessTableStructure later drains these pairs, adjusting each range to table,
 * row or cell level before wrapping.
 */
using System;
using System.Collections;
internal class DocumentWalker{
internal bool VisitNode(ChildItem node,WelriTec.DocumentObject start){
openNodes.Push(node);
// Inline markers still go on the open stack so a later pop in TraverseContainer stays paired, but
// they get no start object and are never wrapped.
if(node.GetContainerType()==CustomXmlContainer.Inline){
return false;}
startObjects[node]=start;
return true;}
internal void AddNode(ChildItem node){
pendingItems.Add(node);}
internal void VisitAll(WelriTec.DocumentObject start){
foreach(ChildItem item in pendingItems){
this.VisitNode(item,start);}
pendingItems.Clear();}
internal bool TraverseContainer(WelriTec.DocumentContainer container){
// With no marker open, the container becomes the start for every queued marker instead of closing
// one.
if(openNodes.Count==0){
this.VisitAll((WelriTec.DocumentObject)container);
return false;}
ChildItem node=(ChildItem)openNodes.Pop();
if(node.GetContainerType()==CustomXmlContainer.Inline){
return false;}
closedNodes.Push(node);
endContainers[node]=container;
return true;}
internal void ProcessTableStructure(){
while(closedNodes.Count>0){
ChildItem node=(ChildItem)closedNodes.Pop();
ArrayList range=CollectRange((WelriTec.DocumentObject)startObjects[node],(WelriTec.DocumentObject)endContainers[node]);
if(range==null){
continue;}
WelriTec.DocumentObject parent=((WelriTec.DocumentObject)range[0]).ParentObject;
CustomXmlContainer kind=node.GetContainerType();
// When the marker kind matches the common parent's table level, that whole table, row or cell
// replaces the range, so wrapping happens one level higher.
if((parent.DocumentObjectType==WelriTec.Documents.DocumentObjectType.Table&&kind==CustomXmlContainer.Block)
||(parent.DocumentObjectType==WelriTec.Documents.DocumentObjectType.TableRow&&kind==CustomXmlContainer.Row)
||(parent.DocumentObjectType==WelriTec.Documents.DocumentObjectType.TableCell&&kind==CustomXmlContainer.Cell)){
range.Clear();
range.Add(parent);
parent=parent.ParentObject;}
else if(parent.DocumentObjectType==WelriTec.Documents.DocumentObjectType.TableCell&&kind==CustomXmlContainer.Row){
range.Clear();
range.Add(((WelriTec.TableCell)(object)parent).OwnerRow);
parent=((WelriTec.DocumentObject)range[0]).ParentObject;}
WelriTec.DocumentObject element=(object)node as WelriTec.DocumentObject;
if(parent.DocumentObjectType==element.DocumentObjectType){
WrapRange(element,range);}}}
private static ArrayList CollectRange(WelriTec.DocumentObject start,WelriTec.DocumentObject end){
int startDepth=DocumentNodeHelper.GetNestingDepth(start);
int endDepth=DocumentNodeHelper.GetNestingDepth(end);
int depth=Math.Min(startDepth,endDepth);
// Lifts the deeper object to the shallower depth: with depths 5 and 3, start is raised by two
// ancestors.
start=DocumentNodeHelper.GetAncestor(start,startDepth-depth);
end=DocumentNodeHelper.GetAncestor(end,endDepth-depth);
while(start!=null&&end!=null&&(object)start.ParentObject!=(object)end.ParentObject){
start=start.ParentObject;
end=end.ParentObject;}
if(start==null||end==null){
return null;}
ArrayList range=new ArrayList();
// Walks siblings from start toward end, and end is appended after the loop.
while(start!=null&&(object)start!=(object)end){
range.Add(start);
start=(WelriTec.DocumentObject)(object)start.NextSibling;}
range.Add(end);
return range;}
private static void WrapRange(WelriTec.DocumentObject element,ArrayList range){
WelriTec.DocumentObject first=(WelriTec.DocumentObject)range[0];
// The element is inserted just before the first object, then every object in the range is passed
// to its AddChild.
first.ParentObject.ChildObjects.Insert(first.ParentObject.ChildObjects.IndexOf(first),element);
foreach(WelriTec.DocumentObject item in range){
element.AddChild((WelriTec.Interface.IDocumentObject)item);}}
internal bool HasPendingNodes(){
return openNodes.Count>0;}
private readonly Stack openNodes=new Stack();
private readonly Stack closedNodes=new Stack();
private readonly Hashtable startObjects=new Hashtable();
private readonly Hashtable endContainers=new Hashtable();
private readonly ArrayList pendingItems=new ArrayList();}
