/*
 * Abstract base for CSS function values: a subclass passes its function kind to the constructor,
 * FunctionType returns it unchanged, and each subclass must supply its own ToString text.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Expressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Model.Functions;
namespace LanvoDex.General.Paper.Css.Values{
    internal abstract class CssFunction{
        private FunctionType functionType;
        public abstract override string ToString();
        protected CssFunction(FunctionType functionType){
            this.functionType = functionType;
        }
        [SpecialName]
        public FunctionType FunctionType(){
            return functionType;
        }
    }
}
