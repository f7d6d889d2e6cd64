/// <summary>
/// FontScaleOperator and OpacityOperator each rebuild an ArgbColor from the input color, keeping
/// three components and replacing one with MathUtil.ᜂ of a product involving this.ᜂ().ᜀ():
/// FontScaleOperator scales the second component, while OpacityOperator uses 255 times that value.
/// </summary>
class FontScaleOperator
: sprᮭ
    {
        public override ArgbColor Apply(ArgbColor color)
        {
            return(new ArgbColor( color.ᜁ(), MathUtil.ᜂ(color.ᜃ() * this.ᜂ().ᜀ()), color.ᜆ(), color.ᜄ()));
        }
        
        protected override sprᮭ Create()
        {
            return(new FontScaleOperator());
        }
    }

class OpacityOperator
: sprᮭ
    {
        public override ArgbColor Apply(ArgbColor color)
        {
            return(new ArgbColor( color.ᜁ(), color.ᜃ(), MathUtil.ᜂ(255.0 * this.ᜂ().ᜀ()), color.ᜄ()));
        }
        
        protected override sprᮭ Create()
        {
            return(new OpacityOperator());
        }
    }
