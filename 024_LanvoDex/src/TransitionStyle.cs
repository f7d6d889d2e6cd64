using LanvoDex.General.Paper.Css.Model;

class TransitionStyle : StyleBase {
    internal TransitionStyle(StyleContext A_0) : base(A_0) {
    }
    //<summary>
    //The two components of <see cref="PropertyType.TransitionDelay"/> define when
    //the transition will start. They specify the beginning of the transition in
    //relation to when the property value changes. A value of 0s indicates that the
    //transition will execute as soon as the property value changes. Otherwise, the
    //value specifies an offset from the moment the property value is updated, such
    //that the transition does not begin until the delay period has elapsed.
    //</summary>
    public sprᷟ TransitionDelay() {
        return this.ᜀ<TransitionDelayProperty>(PropertyType.TransitionDelay, TransitionDelayProperty.Initial()).Header().ᜄ();
    }
    //<summary>
    //Defines the length of time a transition will take.
    //</summary>
    public sprᷟ TransitionDuration() {
        return this.ᜀ<TransitionDurationParser>(PropertyType.TransitionDuration, TransitionDurationParser.CreateInitial()).Header().ᜄ();
    }
    //<summary>
    //Describes how the transition will progress over time
    //</summary>
    public TimingFunction2 TransitionTimingFunction() {
        return this.ᜀ<sprᵹ>(PropertyType.TransitionTimingFunction, sprᵹ.CreateDefault()).Header();
    }
    //<summary>
    //The transition-property property defines to which properties of the element
    //the transition should apply. The value may be all, none, or a comma-separated
    //list of property names.
    //</summary>
    public PropertyNameList TransitionProperty() {
        return this.ᜀ<TransitionPropertyValue>(PropertyType.TransitionProperty, TransitionPropertyValue.CreateDefault()).Header();
    }
}
