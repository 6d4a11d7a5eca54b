/*
 * Stand-in for Enterprise Library's Policy Injection block
 * (Microsoft.Practices.EnterpriseLibrary.PolicyInjection): Create<T> builds the object with the
 * given constructor arguments. No policies (call handlers) are applied; authorization is decided
 * by the Security stand-in where the forms ask for it.
 */
using System;

namespace Microsoft.Practices.EnterpriseLibrary.PolicyInjection
{
    public static class PolicyInjection
    {
        public static TObject Create<TObject>(params object[] args)
        {
            return (TObject)Create(typeof(TObject), args);
        }

        public static object Create(Type typeToCreate, params object[] args)
        {
            return Activator.CreateInstance(typeToCreate, args ?? new object[0]);
        }
    }
}
