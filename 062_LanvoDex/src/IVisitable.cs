// Written from its callers: the parent renderer a metafile playback host (015 PageRecorder(IVisitable), EmbeddedImage.RenderMetafile: new PageRecorder(dispatcher as IVisitable)) asks for the warning receiver; 015 PageRenderer3 implements it.
internal interface IVisitable
{
    IWarningReporter GetWarningReporter();
}
