/*
 * A class-level attribute, usable more than once, that holds IGallatroAuthorize requirement
 * instances, built either by reflection from types or from one supplied instance.
 */
using Gallatro.Authorization;
using System;
using System.Collections.Generic;

namespace Gallatro.Authorization.Blazor.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class NabuAuthorizeAttribute : Attribute
    {
        public IGallatroAuthorize[] Requirements { get; }

        /// <summary>
        /// Requirements keep the order of the types given, and passing no types gives an empty
        /// array.
        /// </summary>
        public NabuAuthorizeAttribute(params Type[] types)
        {
            var requirements = new List<IGallatroAuthorize>();
            foreach (var type in types)
            {
                // Each type must implement IGallatroAuthorize, otherwise the attribute throws when
                // it is constructed.
                if (!type.IsAssignableTo(typeof(IGallatroAuthorize)))
                    throw new ArrayTypeMismatchException($"{type.FullName} don't implement {typeof(IGallatroAuthorize).FullName}");

                // GetConstructor with an empty type array finds only a public parameterless
                // constructor.
                var constructor = type.GetConstructor(Array.Empty<Type>());
                if (constructor == null)
                    throw new ArgumentException($"{type.FullName} don't have parameterless constructor");

                requirements.Add((IGallatroAuthorize)constructor.Invoke(Array.Empty<object>()));
            }

            Requirements = requirements.ToArray();
        }

        /// <summary>
        /// Wraps the given instance in a one-element array; the generic subclass uses this
        /// overload.
        /// </summary>
        public NabuAuthorizeAttribute(IGallatroAuthorize authorize)
        {
            Requirements = new IGallatroAuthorize[] { authorize };
        }
    }
}
