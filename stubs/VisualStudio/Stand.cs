// Part of the stand-in for the Visual Studio 2005 host (see Host.cs): one object of its automation
// model, as a transparent proxy over the interop interface, that answers each call it gets.
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace VisualStudio
{
    public class Stand : RealProxy, IRemotingTypeInfo
    {
        private readonly object tag;
        private readonly Func<string, object[], object> answer;

        private Stand(Type type, object tag, Func<string, object[], object> answer)
            : base(type)
        {
            this.tag = tag;
            this.answer = answer;
        }

        /// <summary>
        /// answer gets the member's name (get_X and set_X for properties) and its arguments, and
        /// may change the arguments that are passed by reference.
        /// </summary>
        public static T Make<T>(object tag, Func<string, object[], object> answer)
        {
            return (T)new Stand(typeof(T), tag, answer).GetTransparentProxy();
        }

        /// <summary>
        /// The host's own object behind a stand, such as the menu behind a CommandBar.
        /// </summary>
        public static object TagOf(object stand)
        {
            return ((Stand)RemotingServices.GetRealProxy(stand)).tag;
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            object[] args = call.Args;
            try
            {
                object result = answer(call.MethodName, args);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
            catch (Exception ex)
            {
                return new ReturnMessage(ex, call);
            }
        }

        // One stand answers every cast, as a COM object does for the interfaces it implements,
        // such as Commands to Commands2 or CommandBarControl to CommandBarPopup.
        public string TypeName
        {
            get { return GetProxiedType().FullName; }
            set { }
        }

        public bool CanCastTo(Type fromType, object o)
        {
            return true;
        }
    }
}
