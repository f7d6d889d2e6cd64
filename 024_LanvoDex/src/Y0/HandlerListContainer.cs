/*
 * Holds one HandlerList, created in the constructor, and returns that same instance from every
 * GetValue call.
 */
namespace Y0
{
    internal class HandlerListContainer
    {
        private HandlerList handlers;

        public HandlerListContainer()
        {
            this.handlers = new HandlerList();
        }

        public HandlerList GetValue()
        {
            return this.handlers;
        }
    }
}
