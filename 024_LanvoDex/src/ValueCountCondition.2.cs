/// <summary>
/// The two-argument constructor rejects a negative svi() with CssValueException, and the
/// one-argument constructor passes 0 to the base. When svi() is 0, a match needs wlr().wma() above
/// 0; otherwise wma() must equal svi().
/// </summary>
class ValueCountCondition:ValueCountBase,ICondition
    {public ValueCountCondition
            (CssTerm
            term
                ,CssTerm
                value)
                :base(term,value)
    {if(svi()<0)
        {
        
                throw new CssValueException(value);}}public ValueCountCondition
            (CssTerm
            value):base(value,0)
            {
            }public override bool __n5feceb66ffc86f38d952786c

            (MediaElement
            value)
            {
                if(

                svi()==0)
									{
									return
                      value.wlr().wma()>svi();}
           
              return value.wlr().
       wma()==svi();}}
