using System.Windows;  
using System.Windows.Media.Effects;  
  
// An effect that sets the alpha of its input  
// from the effect's opacity  
internal class AlphaEffect : EffectBase
    {
        /// <summary> 
        /// returns the input color with the alpha taken from the opacity 
        /// </summary> 
        public override EffectColor Apply(EffectColor A_0) {
            // The second slot is replaced with opacity scaled to 0–255 (opacity 1 gives 255, 0
            // gives 0); the first, third and fourth components pass through unchanged.
            return new EffectColor(A_0.GetFirstComponent(), AngleMath.Round((255d) * GetSettings().GetOpacity()), A_0.GetThirdComponent(), A_0.GetFourthComponent());
     
        } 
 
        /// <summary> 
        /// creates a copy of this effect. 
        /// </summary> 
        protected override EffectBase CreateCopy() {
            // This class holds no fields of its own, so a parameterless instance is a full copy at
            // this level.
            return new AlphaEffect();
        }
    }
