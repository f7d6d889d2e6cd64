/*
 * Writes annotation subdocument content: the constructor tags the writer as
 * WordSubdocument.Annotation, and each override works from the shared PositionCursor's hdw()
 * value.
 */
using System;
using WelriTec.Core;

#pragma warning disable RCS1139
#pragma warning disable RCS1036
#pragma warning disable CS1591

[CLSCompliant(false)]
internal class AnnotationWriter : ChunkWriterBase
{

    #region Constructors (1) 

    internal AnnotationWriter(WriterContext doc)
        : base(doc)
    {
        this.djo = WordSubdocument.Annotation;
    }

    #endregion 

    #region Methods (3) 

    public override void ᜁ()
    {
        djb.ᜃ().ᜉ().ᜇ(djb.ᜀ().hdw());
        // The same call is repeated with that value plus 3, and only then is the carriage return
        // written.
        djb.ᜃ().ᜉ().ᜇ(djb.ᜀ().hdw() + 3);
        ᜂ('\r');
    }

    public override void ᜂ()
    {
        djb.ᜃ().ᜉ().ᜇ(djb.ᜀ().hdw());
        ((ChunkWriterCore)this).ᜀ(WordChunkType.Annotation);
    }

    protected override void ᜀ(int length)
    {
        PositionCursor f = djb.ᜀ();
        f.ᜁ(f.hdw() + length);
    }

    #endregion 
}
