/*
 * Generic form of the attribute that creates one instance of T and passes it to the
 * single-requirement base constructor.
 */
using System;

namespace Gallatro.Authorization.Blazor.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class NabuAuthorizeAttribute<T>: NabuAuthorizeAttribute where T:class,IGallatroAuthorize,new()
    {
        public NabuAuthorizeAttribute():base(new T())
        {
        }
    }
}
