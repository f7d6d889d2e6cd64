/*
 * Bundles four objects, each created in the constructor and exposed through a getter with no
 * setter. Every holder of the container therefore reaches the same instances for its lifetime.
 */
namespace FenteRa
{
    internal class StateContainer
    {
        spr᥊ settings;
        bdy options;
        NumberHolder counter;
        spr᱈ state;
        public StateContainer(bool flag)
        {
            this.settings = new spr᥊();
            this.options = new bdy();
            // Counter starts at zero. Its value can change through Number even though the
            // reference itself is fixed.
            this.counter = new NumberHolder();
            this.state = new spr᱈();
        }

        public spr᥊ Settings
        {
            get
            {
                return this.settings;
            }
        }
        public bdy Options
        {
            get
            {
                return this.options;
            }
        }
        public NumberHolder Counter
        {
            get
            {
                return this.counter;
            }
        }
        public spr᱈ State
        {
            get
            {
                return this.state;
            }
        }
    }
}
