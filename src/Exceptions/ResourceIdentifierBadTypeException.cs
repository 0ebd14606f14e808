namespace Gallatro.Authorization.Exceptions;

/// <summary>
/// Thrown when a resource identifier property is neither a string nor a sequence of strings.
/// </summary>
public class ResourceIdentifierBadTypeException : Exception
{
}
