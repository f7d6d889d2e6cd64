namespace LanvoDex.Exporting.XPS.Schema
{
    //Operate as a visitor in a manner similar to the interface-visitor pattern.  Instead of
    //using an Accept(visitor) method in a visited class to disambiguate the visit method, the
    //visitor has overloaded visit methods that take an argument of a reference to a visited class.
    //This is a form of double-dispatch.  It gives the benefit of providing a type-specific
    //visit method without the drawback of cluttering the visited class with visitor-centric code.
    internal abstract class ItemDescriptor
    {
        /// <summary>
        /// Does nothing by default, so a subclass overrides only the overloads it needs; the
        /// overload is chosen by the argument's static type.
        /// </summary>
        internal virtual void Visit(TextElement element)
        {
        }

        /// <summary>
        /// Empty by default, so page-building items are skipped unless a subclass overrides this.
        /// </summary>
        internal virtual void Visit(PageBuilder builder)
        {
        }
    }
}
