/*
 * Empty class whose Execute method has no body and does nothing.
 */
using Gallatro.Authorization.Blazor.Attributes;

namespace Gallatro.Authorization.Blazor;

public class _Imports
{
    protected void Execute()
    {
        
    }
}
