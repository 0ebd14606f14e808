namespace Gallatro.Authorization.Attributes;

/// <summary>
/// Marks a page property whose route value identifies the named resource.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class GallatroResourceIdentifierAttribute : Attribute
{
    /// <summary>
    /// Name of the identified resource.
    /// </summary>
    public string ResourceName { get; }

    /// <summary>
    /// Marks the property as identifying the named resource.
    /// </summary>
    public GallatroResourceIdentifierAttribute(string resourceName)
    {
        ResourceName = resourceName;
    }
}
