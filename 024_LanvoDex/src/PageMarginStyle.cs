/*
 * Supplies the four page-margin values. Each getter builds a fresh CssValueResolver from
 * jjo().jdh() and asks it through jdn for that side's fallback. It passes that fallback to jjp as
 * the default for the side's property and returns jag() of the result. The sides differ only in
 * fallback type: top and left use their property types' CreateDefault, right a CssNumber, bottom a
 * CssPercentage.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class PageMarginStyle : StyleDeclarationBase
{
   internal PageMarginStyle(CssValueResolver A_0) : base(A_0) { }

   [SpecialName]
   public override MarginValue MarginTop()
   {
       CssValueResolver resolver = new CssValueResolver(jjo().jdh());
       MarginTopProperty defaultValue = resolver.jdn<MarginTopProperty>(
           PropertyType.MarginTop, MarginTopProperty.CreateDefault());
       return this.jjp<MarginTopProperty>(PropertyType.MarginTop, defaultValue).jag();
   }

   [SpecialName]
   public override MarginValue MarginRight()
   {
       // A new resolver is built on every call, so nothing is shared or cached between getters.
       CssValueResolver resolver = new CssValueResolver(jjo().jdh());
       CssNumber defaultValue = resolver.jdn<CssNumber>(
           PropertyType.MarginRight, CssNumber.wnc());
       return this.jjp<CssNumber>(PropertyType.MarginRight, defaultValue).jag();
   }

   [SpecialName]
   public override MarginValue MarginBottom()
   {
       CssValueResolver resolver = new CssValueResolver(jjo().jdh());
       CssPercentage defaultValue = resolver.jdn<CssPercentage>(
           PropertyType.MarginBottom, CssPercentage.olx());
       return this.jjp<CssPercentage>(PropertyType.MarginBottom, defaultValue).jag();
   }

   [SpecialName]
   public override MarginValue MarginLeft()
   {
       CssValueResolver resolver = new CssValueResolver(jjo().jdh());
       MarginLeftProperty defaultValue = resolver.jdn<MarginLeftProperty>(
           PropertyType.MarginLeft, MarginLeftProperty.CreateDefault());
       return this.jjp<MarginLeftProperty>(PropertyType.MarginLeft, defaultValue).jag();
   }
}
