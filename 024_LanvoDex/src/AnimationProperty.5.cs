internal partial class AnimationProperty : AnimationPropertyBase
{
  internal AnimationProperty(ComponentValue A_0, System.Collections.Generic.IList<ComponentValue> A_1)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.Animation, A_0, A_1)
  {
  }

  /// <summary>
  /// Parameterless instance that CreateParser hands out as the component factory.
  /// </summary>
  private AnimationProperty()
  {
  }

  /// <summary>
  /// Appends one component per recognized token of A_0 to A_1 and returns that same list. A state
  /// value records the kind of component added last. Each token type is accepted only after certain
  /// kinds; any other order throws a CssParseException carrying that token.
  /// </summary>
  protected override ComponentList ParseAnimations(System.Collections.Generic.IList<ComponentValue> A_0, ComponentList A_1)
  {
    // When A_1.__n4b227777d4dd1fc61c6f884f() returns 0, parsing fails before any token is read.
    if (A_1.__n4b227777d4dd1fc61c6f884f() == 0)
      throw new CssParseException(iru());
    State state = State.Undefined;
    bool hasDuration = false;
    foreach (ComponentValue token in A_0)
    {
      switch (token.wtq())
      {
        case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
          // A zero state takes the identifier as the animation name. After that, a plain
          // identifier throws, and none is read as a fill mode instead.
          if (state == 0)
          {
            A_1.Add(new NameComponent(iru(), new ComponentValue[] { token }));
            state = State.Name;
          }
          else if (token.wtq() != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
            throw new CssParseException(token);
          else
          {
            A_1.Add(new FillModeComponent(iru(), new ComponentValue[] { token }));
            state = State.FillMode;
          }
          break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMs:
        case LanvoDex.General.Paper.Css.Parser.TokenType.ValueS:
          // The first time value seen after nothing or just a name is the duration, and
          // hasDuration records it.
          if (state == 0 || state == State.Name)
          {
            A_1.Add(new DurationComponent(iru(), new ComponentValue[] { token }));
            state = State.Duration;
            hasDuration = true;
          }
          else if (state == State.Duration || state == State.TimingFunction)
          {
            // A timing function can come before any time, as in ease 2s 1s. Then 2s becomes the
            // duration and the state stays TimingFunction, so 1s becomes the delay.
            if (hasDuration)
            {
                A_1.Add(new DelayComponent(iru(), new ComponentValue[] { token }));
                state = State.Delay;
            }
            else
            {
                A_1.Add(new DurationComponent(iru(), new ComponentValue[] { token }));
                hasDuration = true;
            }
          }
          else
            throw new CssParseException(token);
          break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBoth:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordForwards:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBackwards:
          // Fill-mode keywords are accepted after any of these states, and a fill mode ends the
          // walk below.
          if (state == 0 || state == State.Name || state == State.Duration || state == State.TimingFunction
              || state == State.Delay || state == State.IterationCount || state == State.Direction)
          {
            A_1.Add(new FillModeComponent(iru(), new ComponentValue[] { token }));
            state = State.FillMode;
          }
          else
            throw new CssParseException(token);
          break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordReverse:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternate:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternateReverse:
          // A direction is accepted only if no direction or fill mode has been added yet.
          if (state == 0 || state == State.Name || state == State.Duration || state == State.TimingFunction
              || state == State.Delay || state == State.IterationCount)
          {
            A_1.Add(new DirectionComponent(iru(), new ComponentValue[] { token }));
            state = State.Direction;
          }
          else
            throw new CssParseException(token);
          break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.Integer:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite:
          // An iteration count must come before any direction.
          if (state == 0 || state == State.Name || state == State.Duration || state == State.TimingFunction
              || state == State.Delay)
          {
            A_1.Add(new IterationCountComponent(iru(), new ComponentValue[] { token }));
            state = State.IterationCount;
          }
          else
            throw new CssParseException(token);
          break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLinear:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEase:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseIn:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseOut:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseInOut:
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCubicBezier:
          // A timing function may follow at most a name and a duration; after a delay or a count
          // it throws.
          if (state == 0 || state == State.Name || state == State.Duration)
          {
            A_1.Add(new TimingFunctionComponent(iru(), new ComponentValue[] { token }));
            state = State.TimingFunction;
          }
          else
            throw new CssParseException(token);
          break;
      }
      // Once a fill mode is added, the rest of A_0 is ignored: in slide 1s forwards 2s, the 2s is
      // never read. Token types that the switch does not handle are skipped without adding
      // anything.
      if (state == State.FillMode)
        break;
    }
    return A_1;
  }

  protected override ComponentList CreateDefaultComponents()
  {
    // Builds one default for each of the seven component kinds that parsing can add.
    ComponentList componentList = new ComponentList();
    componentList.Add(NameComponent.agaa());
    componentList.Add(FillModeComponent.ajjt());
    componentList.Add(DurationComponent.ameb());
    componentList.Add(DelayComponent.aopg());
    componentList.Add(TimingFunctionComponent.lfj());
    componentList.Add(IterationCountComponent.aejd());
    componentList.Add(DirectionComponent.uzl());
    return componentList;
  }

  protected override ComponentFactory<AnimationComponentBase> CreateParser()
  {
    return new AnimationProperty();
  }
}
