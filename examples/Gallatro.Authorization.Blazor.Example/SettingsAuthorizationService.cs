using Gallatro.Authorization.Services;

namespace Gallatro.Authorization.Blazor.Example;

/// <summary>
/// Checks the rules against the settings Member (true or false) and Projects (comma-separated
/// readable project ids).
/// </summary>
public class SettingsAuthorizationService(IConfiguration configuration) : IGallatroAuthorizationService
{
    public Task<GallatroAuthorizationResult> AuthorizeAsync(IGallatroAuthorize[] requirements)
    {
        var member = configuration.GetValue<bool>("Member");
        var projects = (configuration["Projects"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
        var failed = requirements.Where(r => r switch
        {
            IsMember => !member,
            CanReadProject p => !projects.Contains(p.ProjectId),
            _ => false,
        }).ToArray();
        return Task.FromResult(new GallatroAuthorizationResult { Succeeded = failed.Length == 0, FailedRequirements = failed });
    }
}
