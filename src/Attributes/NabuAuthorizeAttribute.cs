using Gallatro.Authorization;
using System;
using System.Collections.Generic;

namespace Gallatro.Authorization.Blazor.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class NabuAuthorizeAttribute : Attribute
    {
        public IGallatroAuthorize[] Requirements { get; }

        public NabuAuthorizeAttribute(params Type[] types)
        {
            var temp = new List<IGallatroAuthorize>();
            foreach (var item in types)
            {
                // Each type must implement IGallatroAuthorize, otherwise the attribute throws when
                // it is constructed.
                if (!item.IsAssignableTo(typeof(IGallatroAuthorize)))
                    throw new ArrayTypeMismatchException($"{item.FullName} don't implement {typeof(IGallatroAuthorize).FullName}");

                // Only a public parameterless constructor counts, because the requirement is
                // created with no arguments.
                var tempConstructor = item.GetConstructor(Array.Empty<Type>());
                if (tempConstructor == null)
                    throw new ArgumentException($"{item.FullName} don't have parameterless constructor");

                temp.Add((IGallatroAuthorize)tempConstructor.Invoke(Array.Empty<object>()));
            }

            // An empty type list gives an empty Requirements array.
            Requirements = temp.ToArray();
        }

        /// <summary>
        /// The requirement instance is stored as given, without validation or copying.
        /// </summary>
        public NabuAuthorizeAttribute(IGallatroAuthorize authorize)
        {
            Requirements = new IGallatroAuthorize[] { authorize };
        }
    }
}
