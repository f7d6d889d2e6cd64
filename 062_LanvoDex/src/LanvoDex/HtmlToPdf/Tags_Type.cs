namespace LanvoDex.HtmlToPdf
{
    // HTML supported tags.
    internal enum Tags_Type {text=0, label, a, h1, h2, h3, h4, h5, h6, p, b, u, big, em, i, small, strong}
}
