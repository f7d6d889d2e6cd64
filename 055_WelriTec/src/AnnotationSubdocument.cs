/*
 * Gives an annotation subdocument over a DocumentContext. Each property reads its value from eyj
 * by the current kgv, and chunk resolution reports DocumentEnd when kgv + 1 equals eyj.ᜄ.ᜀ.ᜉ.ᜇ.
 */
using System;

[System.CLSCompliant(false)]
internal class AnnotationSubdocument : SubdocumentBase
{
	public bool IsAtSubdocumentEnd
	{
		get 
		{ 
			int cpFcPicLay = ᜄ(ᜊ.ᜇ, eyl.Length);
             
            return eyj.ᜄ.ᜀ.ᜉ.ᜉ(cpFcPicLay); 
		}
	}

	public AnnotationSubdocument(DocumentContext structuredReader) : base(structuredReader)
	{
		eyp = WelriTec.Core.WordSubdocument.Annotation;
	}

	public sprἽ CharacterFormat
	{
		get { return eyj.ᜃ.ᜉ.ᜃ(kgv);}
	}

	public string Text
	{
		get { return eyj.ᜃ.ᜉ.ᜄ(kgv); }
	}

	public int Index
	{
		get{return eyj.ᜃ.ᜉ.ᜁ(kgv);}
	}

	public int StartOffset
	{
		get{return eyj.ᜃ.ᜉ.ᜀ(kgv);}
	}

	public override WelriTec.Core.WordChunkType ResolveChunkType()
	{
		base.ResolveChunkType();
        // This runs after the base call, so DocumentEnd replaces whatever eym the base produced.
        if (eyj.ᜄ.ᜀ.ᜉ.ᜇ == kgv + 1)
        {
            eym = WelriTec.Core.WordChunkType.DocumentEnd;
        }
		return eym;
	}

	public int Size
	{
		get
		{
			return eyj.ᜃ.ᜉ.ᜂ(kgv);
		}
	}

	protected override void InitializeContent()
	{
		// eyo is assigned before base.InitializeContent runs, not after.
		eyo = new sprớ(eyj.ᜄ);
		base.InitializeContent();
	}
}
