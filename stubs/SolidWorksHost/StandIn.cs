// Stand-in for SolidWorks' COM objects (used by the stand-in host): one proxy object answers for the interop
// interfaces it is given, as a COM object answers for the interfaces it implements. Properties keep the values set;
// methods run the handlers given by name; events keep their handlers; anything else answers the type's default.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace SolidWorksHost
{
    public sealed class StandIn : RealProxy, IRemotingTypeInfo
    {
        private readonly Type[] interfaces;
        private readonly Dictionary<string, Delegate> events = new Dictionary<string, Delegate>();

        private StandIn(string name, Type[] interfaces) : base(interfaces[0])
        {
            Name = name;
            this.interfaces = interfaces;
            TypeName = interfaces[0].FullName;
        }

        public string Name { get; }

        /// <summary>Property values by property name.</summary>
        public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

        /// <summary>Method handlers by method name; a handler may set by-reference arguments in the array.</summary>
        public Dictionary<string, Func<object[], object>> Methods { get; } = new Dictionary<string, Func<object[], object>>();

        /// <summary>Calls that found no handler, as "Interface.Member".</summary>
        public List<string> Unanswered { get; } = new List<string>();

        public object Proxy { get; private set; }

        /// <summary>Data the stand-in host keeps with the object (a feature's sub-features).</summary>
        public object Tag { get; set; }

        public string TypeName { get; set; }

        public static StandIn Create(string name, params Type[] interfaces)
        {
            var standIn = new StandIn(name, interfaces);
            standIn.Proxy = standIn.GetTransparentProxy();
            return standIn;
        }

        public T As<T>() => (T)Proxy;

        public StandIn On(string method, Func<object[], object> handler)
        {
            Methods[method] = handler;
            return this;
        }

        public StandIn Set(string property, object value)
        {
            Values[property] = value;
            return this;
        }

        public static StandIn Of(object proxy)
        {
            return proxy != null && RemotingServices.IsTransparentProxy(proxy) ? RemotingServices.GetRealProxy(proxy) as StandIn : null;
        }

        /// <summary>Calls the handlers of the event; the value of the last one, or null when there is none.</summary>
        public object Raise(string eventName, params object[] args)
        {
            return events.TryGetValue(eventName, out var handler) ? handler?.DynamicInvoke(args) : null;
        }

        public bool CanCastTo(Type fromType, object o)
        {
            return fromType == typeof(object) || interfaces.Any(fromType.IsAssignableFrom);
        }

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            var method = (MethodInfo)call.MethodBase;
            var args = call.Args.ToArray();
            object result = Answer(method, args);
            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }

        private object Answer(MethodInfo method, object[] args)
        {
            string name = method.Name;
            if (method.DeclaringType == typeof(object))
            {
                switch (name)
                {
                    case "Equals": return ReferenceEquals(Of(args[0]), this);
                    case "GetHashCode": return RuntimeHelpers.GetHashCode(this);
                    case "ToString": return Name;
                }
            }
            if (Methods.TryGetValue(name, out var handler))
                return handler(args);
            if (name.StartsWith("get_") && args.Length == 0 && Values.TryGetValue(name.Substring(4), out var value))
                return value;
            if (name.StartsWith("set_") && args.Length == 1)
            {
                Values[name.Substring(4)] = args[0];
                return null;
            }
            if (name.StartsWith("add_") && args.Length == 1)
            {
                events.TryGetValue(name.Substring(4), out var existing);
                events[name.Substring(4)] = Delegate.Combine(existing, (Delegate)args[0]);
                return null;
            }
            if (name.StartsWith("remove_") && args.Length == 1)
            {
                if (events.TryGetValue(name.Substring(7), out var existing))
                    events[name.Substring(7)] = Delegate.Remove(existing, (Delegate)args[0]);
                return null;
            }
            Unanswered.Add(method.DeclaringType?.Name + "." + name);
            var parameters = method.GetParameters();
            for (int i = 0; i < parameters.Length; i++)
                if (parameters[i].IsOut && parameters[i].ParameterType.GetElementType().IsValueType)
                    args[i] = Activator.CreateInstance(parameters[i].ParameterType.GetElementType());
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }
}
