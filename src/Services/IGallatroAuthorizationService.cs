namespace Gallatro.Authorization.Services;

/// <summary>
/// Checks rules for the current user; the app implements it and registers it for injection.
/// </summary>
public interface IGallatroAuthorizationService
{
    /// <summary>
    /// Checks every requirement and tells which ones failed.
    /// </summary>
    Task<GallatroAuthorizationResult> AuthorizeAsync(IGallatroAuthorize[] requirements);
}
