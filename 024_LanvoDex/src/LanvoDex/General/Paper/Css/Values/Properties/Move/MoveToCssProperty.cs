using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Syntax;
using LanvoDex.General.Paper.Css.Syntax.Parser;
using LanvoDex.General.Paper.Css.Model;
using System.Collections;
namespace LanvoDex.General.Paper.Css.Values.Properties.Move{internal class MoveToCssProperty:PropertyBase<spr1514>{internal MoveToCssProperty(CssToken A_0,System.Collections.Generic.IList<CssToken>A_1):base(PropertyType.MoveTo,A_0,A_1){}private MoveToCssProperty(){}internal MoveToCssProperty(spr1514 A_0):base(PropertyType.MoveTo,A_0){}internal override spr1514 CreateValue(IList<CssToken>A_0){spr3597 parser=new spr3597(ips(),A_0);parser.aayl();return new spr1514(parser.aayj());}protected override PropertyBase<spr1514>CreateEmpty(){return new MoveToCssProperty();}[global::System.Runtime.CompilerServices.SpecialName]public static MoveToCssProperty CreateDefault(){return new MoveToCssProperty(spr1514.rfd());}}}
