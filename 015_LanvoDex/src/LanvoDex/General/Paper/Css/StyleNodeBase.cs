/*
 * Gives style readers a shared ComputedStyle. The context is fixed at construction and reaches
 * subclasses through GetContext. Every property lookup, defaulted set and resolution is passed
 * straight to it with the same type and arguments, so a subclass gets exactly what the context
 * returns.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Measures;
namespace LanvoDex.General.Paper.Css{
    internal class StyleNodeBase{
        private readonly ComputedStyle context;
        internal StyleNodeBase(ComputedStyle context){
            this.context = context;
        }
        [SpecialName]
        protected ComputedStyle GetContext(){
            return context;
        }
        internal T GetProperty<T>(PropertyType propertyType) where T: StylePropertyBase {
            return context.GetProperty<T>(propertyType);
        }
        internal T SetProperty<T>(PropertyType propertyType, T defaultValue) where T: StylePropertyBase {
            return context.SetProperty<T>(propertyType, defaultValue);
        }
        internal T Resolve<T>(T property) where T: StylePropertyBase {
            return context.Resolve<T>(property);
        }
    }
}
