// Written from its one user (MailHtmlRenderer, the MHT header block renderer, declares it as its base; its twin
// HtmlMailRenderer derives from MailRendererBase, declared in no copy either): nothing in the build calls a renderer
// through it, so it names no members.
internal interface IStringSettings
{
}
