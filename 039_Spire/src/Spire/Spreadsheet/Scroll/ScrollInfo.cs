/*
 * Holds the range, step sizes, enabled flag and position of one scroll bar, and keeps the position
 * inside the range. Writing Value first offers the proposed position to ValueChanging handlers,
 * which may cancel it. Otherwise the position is clamped so a full LargeChange page fits before
 * Maximum, stored, and announced through PropertyChanged and then ValueChanged. The other setters
 * store the new value and raise PropertyChanged only when it differs. Handler lists are updated
 * with lock-free compare-and-swap loops, while CopyTo, Clone and Equals work on the stored fields
 * directly, bypassing the setters and their events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace Spire.Spreadsheet.Scroll
{
    internal class ScrollInfo : IScrollBar
    {
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                bool flag = this.enabled != value;
                if (flag)
                {
                    this.enabled = value;
                    this.OnPropertyChanged("");
                }
            }
        }

        public double LargeChange
        {
            get
            {
                return this.largeChange;
            }
            set
            {
                // The raw value is kept before any substitution so the Value getter can tell that
                // a negative page size was asked for.
                this.requestedLargeChange = value;
                // A negative page size means one page covers the whole range; the width is
                // computed from Maximum and Minimum as they are now and is not recomputed if they
                // change later.
                bool flag = value < 0.0;
                if (flag)
                {
                    value = this.Maximum - this.Minimum;
                }
                bool flag2 = this.largeChange != value;
                if (flag2)
                {
                    this.largeChange = value;
                    this.OnPropertyChanged("");
                }
            }
        }

        public double Maximum
        {
            get
            {
                return this.maximum;
            }
            set
            {
                bool flag2 = this.maximum != value;
                if (flag2)
                {
                    // The negative check runs only when the value differs, so re-assigning the
                    // current value never throws.
                    bool flag = value < 0.0;
                    if (flag)
                    {
                        throw new Exception("");
                    }
                    this.maximum = value;
                    this.OnPropertyChanged("");
                }
            }
        }

        public double Minimum
        {
            get
            {
                return this.minimum;
            }
            set
            {
                bool flag2 = this.minimum != value;
                if (flag2)
                {
                    bool flag = value < 0.0;
                    if (flag)
                    {
                        throw new Exception("");
                    }
                    this.minimum = value;
                    this.OnPropertyChanged("");
                }
            }
        }

        public double SmallChange
        {
            get
            {
                return this.smallChange;
            }
            set
            {
                bool flag = this.smallChange != value;
                if (flag)
                {
                    this.smallChange = value;
                    this.OnPropertyChanged("");
                }
            }
        }

        public double Value
        {
            get
            {
                // While a negative LargeChange is in effect the page covers the whole range, so
                // the position reads as Minimum whatever was stored.
                bool flag = this.requestedLargeChange < 0.0;
                double result;
                if (flag)
                {
                    result = this.minimum;
                }
                else
                {
                    // Clamps the stored position to [minimum, maximum - largeChange + 1]; Math.Max
                    // is applied last, so minimum wins when the page is wider than the range. With
                    // the defaults 0, 100 and 10, a stored 95 reads as 91.
                    result = Math.Max(this.minimum, Math.Min(this.maximum - this.largeChange + 1.0, this.currentValue));
                }
                return result;
            }
            set
            {
                // Compares with the raw stored position, not the clamped getter result, so
                // assigning the value the getter already shows can still run the full path.
                bool flag = this.currentValue != value;
                if (flag)
                {
                    ValueChangingEventArgs valueChangingEventArgs = new ValueChangingEventArgs(value, this.currentValue);
                    // Handlers run before any clamping and see the unclamped proposal and the
                    // previous raw position; setting Cancel leaves everything untouched and raises
                    // no further events.
                    bool flag2 = this.valueChanging != null;
                    if (flag2)
                    {
                        this.valueChanging(this, valueChangingEventArgs);
                    }
                    bool cancel = valueChangingEventArgs.Cancel;
                    if (cancel)
                    {
                        return;
                    }
                    // The proposal is read back from the event args rather than from value.
                    double num = valueChangingEventArgs.NewValue;
                    bool flag3 = num < this.Minimum;
                    if (flag3)
                    {
                        num = this.Minimum;
                    }
                    else
                    {
                        // If one page is wider than the whole range there is no room to scroll, so
                        // the position snaps to Minimum.
                        bool flag5 = this.LargeChange > this.Maximum - this.Minimum;
                        if (flag5)
                        {
                            num = this.Minimum;
                        }
                        else
                        {
                            // The +1 lets the last page end at Maximum: with Minimum 0, Maximum
                            // 100 and LargeChange 10, a request of 95 gives 105 > 100 and becomes
                            // 91, while 90 gives exactly 100 and is kept.
                            bool flag6 = num + this.LargeChange > this.Maximum;
                            if (flag6)
                            {
                                num = Math.Max(this.Minimum, this.Maximum - this.LargeChange + 1.0);
                            }
                        }
                    }
                    // PropertyChanged is raised before ValueChanged, so property listeners are
                    // notified first.
                    this.currentValue = num;
                    this.OnPropertyChanged("");
                    bool flag7 = this.valueChanged != null;
                    if (flag7)
                    {
                        this.valueChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when no PropertyChanged handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            bool flag = this.propertyChanged != null;
            if (flag)
            {
                this.propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Lock-free subscribe: combines against a snapshot and retries if another thread
            // replaced the list between the read and the exchange, so concurrent adds and removes
            // are not lost.
            add
            {
                PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChanged;
                for (;;)
                {
                    PropertyChangedEventHandler propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, value2, propertyChangedEventHandler2);
                    bool flag = propertyChangedEventHandler == propertyChangedEventHandler2;
                    if (flag)
                    {
                        break;
                    }
                }
            }
            remove
            {
                // Same retry loop as add, using Delegate.Remove.
                PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChanged;
                for (;;)
                {
                    PropertyChangedEventHandler propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, value2, propertyChangedEventHandler2);
                    bool flag = propertyChangedEventHandler == propertyChangedEventHandler2;
                    if (flag)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// ValueChanged is exposed through methods rather than an event, using the same
        /// compare-and-swap loop; it fires after every accepted and clamped position change.
        /// </summary>
        public void AddValueChanged(EventHandler handler)
        {
            EventHandler eventHandler = this.valueChanged;
            for (;;)
            {
                EventHandler eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, handler);
                eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.valueChanged, value2, eventHandler2);
                bool flag = eventHandler == eventHandler2;
                if (flag)
                {
                    break;
                }
            }
        }

        public void RemoveValueChanged(EventHandler handler)
        {
            EventHandler eventHandler = this.valueChanged;
            for (;;)
            {
                EventHandler eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, handler);
                eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.valueChanged, value2, eventHandler2);
                bool flag = eventHandler == eventHandler2;
                if (flag)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Handlers added here run before the position changes and can veto it through the event
        /// args.
        /// </summary>
        public void AddValueChanging(ValueChangingEventHandler handler)
        {
            ValueChangingEventHandler valueChangingEventHandler = this.valueChanging;
            for (;;)
            {
                ValueChangingEventHandler valueChangingEventHandler2 = valueChangingEventHandler;
                ValueChangingEventHandler value2 = (ValueChangingEventHandler)Delegate.Combine(valueChangingEventHandler2, handler);
                valueChangingEventHandler = Interlocked.CompareExchange<ValueChangingEventHandler>(ref this.valueChanging, value2, valueChangingEventHandler2);
                bool flag = valueChangingEventHandler == valueChangingEventHandler2;
                if (flag)
                {
                    break;
                }
            }
        }

        public void RemoveValueChanging(ValueChangingEventHandler handler)
        {
            ValueChangingEventHandler valueChangingEventHandler = this.valueChanging;
            for (;;)
            {
                ValueChangingEventHandler valueChangingEventHandler2 = valueChangingEventHandler;
                ValueChangingEventHandler value2 = (ValueChangingEventHandler)Delegate.Remove(valueChangingEventHandler2, handler);
                valueChangingEventHandler = Interlocked.CompareExchange<ValueChangingEventHandler>(ref this.valueChanging, value2, valueChangingEventHandler2);
                bool flag = valueChangingEventHandler == valueChangingEventHandler2;
                if (flag)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Copies six stored fields straight into target, bypassing the setters, so no validation
        /// runs and neither instance raises events; requestedLargeChange and the handler lists are
        /// not copied.
        /// </summary>
        public void CopyTo(ScrollInfo target)
        {
            target.currentValue = this.currentValue;
            target.minimum = this.minimum;
            target.maximum = this.maximum;
            target.largeChange = this.largeChange;
            target.smallChange = this.smallChange;
            target.enabled = this.enabled;
        }

        /// <summary>
        /// The copy starts from a fresh instance, so it has no handlers and keeps its own initial
        /// requestedLargeChange.
        /// </summary>
        public ScrollInfo Clone()
        {
            ScrollInfo g = new ScrollInfo();
            this.CopyTo(g);
            return g;
        }

        /// <summary>
        /// Compares the same six fields that CopyTo copies, so a clone equals its source;
        /// requestedLargeChange and handlers do not count.
        /// </summary>
        public override bool Equals(object obj)
        {
            ScrollInfo g = obj as ScrollInfo;
            return g != null && g.currentValue == this.currentValue && g.minimum == this.minimum && g.maximum == this.maximum && g.largeChange == this.largeChange && g.smallChange == this.smallChange && g.enabled == this.enabled;
        }

        /// <summary>
        /// Hashing only currentValue is consistent with Equals, since equal instances always share
        /// it.
        /// </summary>
        public override int GetHashCode()
        {
            return this.currentValue.GetHashCode();
        }

        /// <summary>
        /// Lists position, minimum, maximum, large change and enabled, comma separated; SmallChange
        /// is not included.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0},{1},{2},{3},{4}", new object[]
            {
                this.currentValue,
                this.minimum,
                this.maximum,
                this.largeChange,
                this.enabled
            });
        }

        private PropertyChangedEventHandler propertyChanged;

        private EventHandler valueChanged;

        private ValueChangingEventHandler valueChanging;

        /// <summary>
        /// The defaults give a 0 to 100 range with a 10-unit page and a 1-unit step.
        /// </summary>
        private double maximum = 100.0;

        private double largeChange = 10.0;

        private double smallChange = 1.0;

        /// <summary>
        /// Holds LargeChange exactly as assigned, including a negative request that largeChange
        /// itself replaces with the range width.
        /// </summary>
        private double requestedLargeChange = 10.0;

        /// <summary>
        /// Raw stored position; the Value getter clamps it on every read.
        /// </summary>
        private double currentValue;

        private double minimum;

        private bool enabled = true;
    }
}
