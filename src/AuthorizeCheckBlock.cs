/*
 * Blazor component that turns its Authorizations into concrete requirements and asks the injected
 * authorization service whether they pass. On each parameter set it clears the flag, ProcessRights
 * expands resource-bound requirements against every resource identifier, and CheckAuthorization
 * awaits the service and drops a result whose requirement array has since been replaced.
 */
using Gallatro.Authorization.Exceptions;
using Gallatro.Authorization.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Gallatro.Authorization.Blazor;

/// <summary>
/// Shows Loading until each check completes, then Authorized or UnAuthorized with the failed
/// requirements; checks rerun on every parameter set.
/// </summary>
public class AuthorizeCheckBlock : ComponentBase
{
    [Inject] private IGallatroAuthorizationService _authService { get; set; }
    [Parameter] public RenderFragment? Loading { get; set; }
    [Parameter] public RenderFragment? Authorized { get; set; }
    [Parameter] public RenderFragment<IGallatroAuthorize[]>? UnAuthorized { get; set; }
    [Parameter] public IGallatroAuthorize[] Authorizations { get; set; } = [];

    /// <summary>
    ///     Les identifiants de la ressource.
    /// </summary>
    [Parameter]
    public string[] ResourceIdentifiers { get; set; } = [];

    /// <summary>
    /// Null renders Loading, true renders Authorized and false renders UnAuthorized with the failed
    /// requirements.
    /// </summary>
    private bool? _authorized;
    private IGallatroAuthorize[] _failedRequirements = [];
    private IGallatroAuthorize[] _processedRequirements = [];

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_authorized == null)
        {
            builder.AddContent(0, Loading);
            return;
        }

        if (_authorized.Value)
        {
            builder.AddContent(1, Authorized);
            return;
        }

        builder.AddContent(2, UnAuthorized?.Invoke(_failedRequirements));
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        // Loading is shown until the new parameters are checked, not the previous result.
        _authorized = null;
        ProcessRights();
        await CheckAuthorization();
    }

    private void ProcessRights()
    {
        var processedRequirements = Authorizations.Where(a => a.ResourceTypeIdentity == null).ToList();
        var resourceIdentifiersRequirements = Authorizations.Where(a => a.ResourceTypeIdentity != null).ToList();

        // Without identifiers, Select would yield nothing and the resource-bound requirement would
        // vanish from the check instead of failing it.
        if (resourceIdentifiersRequirements.Any() && !ResourceIdentifiers.Any())
        {
            throw new ResourceIdentifierNotFoundException();
        }

        // Each requirement is instantiated once per identifier, so two resource-bound requirements
        // and three identifiers add six requirements.
        foreach (var r in resourceIdentifiersRequirements)
        {
            var processedResourceIdentifierRequirements = ResourceIdentifiers.Select(i => r.Instantiate(i));
            processedRequirements.AddRange(processedResourceIdentifierRequirements);
        }

        _processedRequirements = processedRequirements.ToArray();
    }

    public async Task CheckAuthorization()
    {
        // ProcessRights always assigns a new array, so comparing references after the await tells
        // whether parameters changed meanwhile.
        var requirements = _processedRequirements;
        var authorizationResult = await _authService.AuthorizeAsync(_processedRequirements);
        // A check for parameters that have since been replaced leaves the newer check's result.
        if (requirements != _processedRequirements) return;

        if (!authorizationResult.Succeeded)
        {
            _failedRequirements = authorizationResult.FailedRequirements;
            _authorized = false;
        }
        else
        {
            _authorized = true;
        }

        StateHasChanged();
    }
}
