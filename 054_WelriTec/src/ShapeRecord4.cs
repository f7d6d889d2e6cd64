/*
 * Plain shape record whose fields callers set directly; only Format is created by the constructor,
 * so Border and the strings start null.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;

class ShapeRecord4
{
    internal LineStyle3 Format;
    internal int Index;
    internal string Name;
    internal string Title;
    internal string Description;
    internal FormatRevision2 Border;
    internal ShapeRecord4()
    {
        this.Format = new LineStyle3();
    }
}
