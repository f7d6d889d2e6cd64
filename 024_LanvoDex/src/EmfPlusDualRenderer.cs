/*
 * Measures layout with a page-based solver when the source's aosf() holds, and otherwise with a
 * step-based solver.
 */
using System.Drawing;

internal class EmfPlusDualRenderer : MetafileRenderer { 
public EmfPlusDualRenderer(PageInfo pageInfo, ClipContext clipContext) : base(pageInfo, clipContext) { }
protected override LayoutElement2 MeasureCore(SizeF size, DocumentSource2 documentSource){
if(documentSource.aosf()){
ILayoutSolver pageSolver = new PageRenderer3(Source(), options);
bool flag = documentSource.aosg() || documentSource.aosb();
LayoutElement2 result = pageSolver.luy(size, flag);
// The page result is returned unless options.atbs() and aosg() are both true, in which case
// measuring falls through to the step solver.
if(!options.atbs() || !documentSource.aosg()){return result;}
}
options.atbo(false);
ILayoutSolver stepSolver = new ProcessorStep(Source(), options);
return stepSolver.luy(size, documentSource.aosb());
}
}
