namespace Gallatro.Authorization;

/// <summary>
/// An authorization rule, written by the app that uses the library.
/// </summary>
public interface IGallatroAuthorize
{
    /// <summary>
    /// Type of the resource the rule applies to, or null for a rule on no resource.
    /// </summary>
    string? ResourceTypeIdentity { get; }

    /// <summary>
    /// Gives the same rule bound to one resource identifier.
    /// </summary>
    IGallatroAuthorize Instantiate(string resourceIdentifier);
}
