namespace Gallatro.Authorization.Blazor.Example;

/// <summary>
/// The user must be a member; a rule on no resource.
/// </summary>
public class IsMember : IGallatroAuthorize
{
    public string? ResourceTypeIdentity => null;
    public IGallatroAuthorize Instantiate(string resourceIdentifier) => this;
}

/// <summary>
/// The user must be able to read the project; bound to one project id by Instantiate.
/// </summary>
public class CanReadProject : IGallatroAuthorize
{
    public string? ProjectId { get; init; }
    public string? ResourceTypeIdentity => "project";
    public IGallatroAuthorize Instantiate(string resourceIdentifier) => new CanReadProject { ProjectId = resourceIdentifier };
}
