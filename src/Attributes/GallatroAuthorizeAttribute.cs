namespace Gallatro.Authorization.Blazor.Attributes;

/// <summary>
/// Attribut à placer sur une classe pour que celle-ci ne soit autorisée que pour certains utilisateurs.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class GallatroAuthorizeAttribute : Attribute
{
    /// <summary>
    /// Nom de la ressource à identifier par le nom des paramètres URL de la route.
    /// </summary>
    public string ResourceName { get; } = "";
    /// <summary>
    /// Contraintes d'accès.
    /// </summary>
    public IGallatroAuthorize[] Requirements { get; }

    /// <summary>
    /// Déclare qu'une page/action est autorisée à certaines conditions sur certaines ressources.
    /// </summary>
    /// <param name="resourceName">Nom de la ressource à identifier par le nom des paramètres URL de la route.</param>
    /// <param name="types">Classe(s) des règles à appliquer</param>
    public GallatroAuthorizeAttribute(string resourceName, params Type[] types) : this(types)
    {
        // The base constructor runs first, so requirements are built before the name is set.
        ResourceName = resourceName;
    }
    /// <summary>
    /// Déclare qu'une page/action est autorisée à certaines conditions.
    /// </summary>
    /// <param name="types">Classe(s) des règles à appliquer</param>
    public GallatroAuthorizeAttribute(params Type[] types)
    {
        // Each rule type gets a fresh instance created when the attribute is read by reflection.
        var requirements = new List<IGallatroAuthorize>();

        foreach (var type in types)
        {
            // Fails early, naming the type, so a wrong rule class surfaces when attributes are
            // read.
            if (!type.IsAssignableTo(typeof(IGallatroAuthorize)))
            {
                throw new ArrayTypeMismatchException(type.FullName + " don't implement " + typeof(IGallatroAuthorize).FullName);
            }

            // Only a public parameterless constructor qualifies; rules needing arguments must use
            // the instance constructor.
            var constructor = type.GetConstructor(Array.Empty<Type>());

            if (constructor == null)
            {
                throw new ArgumentException(type.FullName + " don't have parameterless constructor");
            }

            requirements.Add((IGallatroAuthorize)constructor.Invoke(Array.Empty<object>()));
        }

        Requirements = requirements.ToArray();
    }

    /// <summary>
    /// Déclare qu'une page/action est autorisée à certaines conditions sur certaines ressources.
    /// </summary>
    /// <param name="resourceName">Nom de la ressource à identifier par le nom des paramètres URL de la route.</param>
    /// <param name="authorize">Contrainte d'autorisation</param>
    public GallatroAuthorizeAttribute(string resourceName, IGallatroAuthorize authorize) : this(authorize)
    {
        ResourceName = resourceName;
    }

    /// <summary>
    /// Déclare qu'une page/action est autorisée à certaines conditions.
    /// </summary>
    /// <param name="authorize">Contrainte d'autorisation</param>
    public GallatroAuthorizeAttribute(IGallatroAuthorize authorize)
    {
        // ResourceName keeps "" here, so resource-bound requirements look up the "" key and fail
        // unless a property declares that name.
        Requirements = new[] { authorize };
    }
}

/// <summary>
/// Attribut à placer sur une classe pour que celle-ci ne soit autorisée que pour certains utilisateurs.
/// </summary>

/// <see cref="GallatroAuthorizeAttribute"/>
/// <typeparam name="T">Exigence d'autorisation à respecter.</typeparam>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class GallatroAuthorizeAttribute<T> : GallatroAuthorizeAttribute where T : class, IGallatroAuthorize, new()
{

    /// <summary>
    /// Déclare qu'une page/action est autorisée à certaines conditions sur certaines ressources.
    /// </summary>
    /// <param name="resourceName">Nom de la ressource à identifier par le nom des paramètres URL de la route.</param>
    public GallatroAuthorizeAttribute(string resourceName) : base(resourceName, new T()) { }

    /// <summary>
    /// Déclare qu'une page/action est autorisée à certaines conditions.
    /// </summary>
    public GallatroAuthorizeAttribute() : base(new T()) { }

}
