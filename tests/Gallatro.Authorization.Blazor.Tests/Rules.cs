using Gallatro.Authorization.Services;

namespace Gallatro.Authorization.Blazor.Tests;

/// <summary>
/// A rule on no resource.
/// </summary>
public class Member : IGallatroAuthorize
{
    public string? ResourceTypeIdentity => null;
    public IGallatroAuthorize Instantiate(string resourceIdentifier) => this;
}

/// <summary>
/// A rule on the "doc" resource, bound to one id by Instantiate.
/// </summary>
public class ReadDoc : IGallatroAuthorize
{
    public string? Id { get; init; }
    public string? ResourceTypeIdentity => "doc";
    public IGallatroAuthorize Instantiate(string resourceIdentifier) => new ReadDoc { Id = resourceIdentifier };
}

/// <summary>
/// The caller's service: fails the rules whose names are denied and records what it was asked;
/// while Hold is set, each answer waits for its gate in Held.
/// </summary>
public class RuleService(params string[] denied) : IGallatroAuthorizationService
{
    public List<string> Seen { get; } = [];
    public bool Hold { get; set; }
    public List<TaskCompletionSource> Held { get; } = [];

    public static string Name(IGallatroAuthorize rule) => rule is ReadDoc doc ? "doc:" + doc.Id : rule.GetType().Name;

    public static string Names(IGallatroAuthorize[] rules) => string.Join(",", rules.Select(Name));

    public Task<GallatroAuthorizationResult> AuthorizeAsync(IGallatroAuthorize[] requirements)
    {
        Seen.AddRange(requirements.Select(Name));
        var failed = requirements.Where(r => denied.Contains(Name(r))).ToArray();
        var result = new GallatroAuthorizationResult { Succeeded = failed.Length == 0, FailedRequirements = failed };
        if (!Hold) return Task.FromResult(result);
        Held.Add(new TaskCompletionSource());
        return Held[^1].Task.ContinueWith(_ => result, TaskContinuationOptions.ExecuteSynchronously);
    }
}
