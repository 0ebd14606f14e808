namespace Gallatro.Authorization.Exceptions;

/// <summary>
/// Thrown when a resource rule has no identifier to be bound to.
/// </summary>
public class ResourceIdentifierNotFoundException : Exception
{
}
