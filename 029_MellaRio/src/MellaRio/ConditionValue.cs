/*
 * Exposes an IConditionValue through a public class by forwarding every property get and set to
 * the wrapped instance. Reads and writes therefore act directly on that instance, and this class
 * holds no state of its own.
 */
using System;
using MellaRio.Core;

namespace MellaRio
{
    public  class ConditionValue : IConditionValue
    {
        public IConditionValue m_condtionValue;
        /// <summary>
        /// Only code in this assembly can create one. The wrapped value is stored as given with no
        /// null check, so a null one fails on the first property access.
        /// </summary>
        internal ConditionValue(IConditionValue conditionValue)
        {
            this.m_condtionValue = conditionValue;
        }
        public ConditionValueType Type
        {
            get
            {
                return this.m_condtionValue.Type;
            }
            set
            {
                this.m_condtionValue.Type = value;
            }
        }

        public  bool IsGTE
        {
            get
            {
                return this.m_condtionValue.IsGTE;
            }
            set
            {
                this.m_condtionValue.IsGTE = value;
            }
        }

        public  string Value
        {
            get
            {
                return this.m_condtionValue.Value;
            }
            set
            {
                this.m_condtionValue.Value = value;
            }
        }
    }
}
