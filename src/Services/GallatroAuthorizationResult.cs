namespace Gallatro.Authorization.Services;

/// <summary>
/// Outcome of a check, both members set by the service that returns it.
/// </summary>
public class GallatroAuthorizationResult
{
    /// <summary>
    /// Whether the user is authorized.
    /// </summary>
    public bool Succeeded { get; set; }

    /// <summary>
    /// The requirements that failed.
    /// </summary>
    public IGallatroAuthorize[] FailedRequirements { get; set; } = [];
}
