using System.Reflection;
using Gallatro.Authorization.Attributes;
using Gallatro.Authorization.Blazor.Attributes;
using Gallatro.Authorization.Exceptions;
using Gallatro.Authorization.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Gallatro.Authorization.Blazor;

/// <summary>
/// Checks the routed page type's authorize attributes against route values before rendering
/// Authorized.
/// </summary>
public class GallatroAuthorizationRouter : ComponentBase
{
    [Parameter] public RouteData RouteData { get; set; } = null!;
    [Inject] private IGallatroAuthorizationService _authService { get; set; } = null!;
    [Parameter] public RenderFragment? Loading { get; set; }
    [Parameter] public RenderFragment? Authorized { get; set; }
    [Parameter] public RenderFragment<IGallatroAuthorize[]>? UnAuthorized { get; set; }
    private bool? _authorized;

    private IGallatroAuthorize[] _failedRequirements = [];

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {

        if (_authorized == null)
        {
            builder.AddContent(0, Loading);
            return;
        }

        if(_authorized.Value)
        {
            builder.AddContent(1, Authorized);
            return;
        }

        builder.AddContent(2, UnAuthorized?.Invoke(_failedRequirements));
    }

    protected override async Task OnParametersSetAsync()
    {
        // The check runs before the base call, so base work sees the decided state.
        // Until it is decided, Loading is shown rather than the previous page's result.
        _authorized = null;
        await CheckAuthorization();
        await base.OnParametersSetAsync();
    }

    public async Task CheckAuthorization()
    {
        var routeData = RouteData;
        // Only public properties are scanned, because GetProperties without flags returns public
        // members.
        var pageType = RouteData.PageType;
        //Récupère toutes les propriétés qui correspondent aux identifiants de ressource
        var resourceIdentifierProperties = pageType
            .GetProperties()
            .Where(p => p.GetCustomAttributes<GallatroResourceIdentifierAttribute>().Any())
            .ToList();

        // Keyed by resource name; two properties naming the same resource leave only the last
        // one's values.
        var resourcesValuesByName = new Dictionary<string, List<string>>();

        foreach (PropertyInfo resourceIdentifierProperty in resourceIdentifierProperties) {
            //Récupère le nom de la ressource identifiée pas la propriété
            var resourceName = resourceIdentifierProperty.GetCustomAttribute<GallatroResourceIdentifierAttribute>().ResourceName;

            //Récupère la/les valeurs de la propriété
            if (!RouteData.RouteValues.TryGetValue(resourceIdentifierProperty.Name, out var resourceIdentifierValue))
                throw new ResourceIdentifierNotFoundException();

            //Une propriété peut contenir 0 à n identifiants de ressource, on les ajoute tous de facon transparente.
            if (resourceIdentifierProperty.PropertyType.IsAssignableTo(typeof(IEnumerable<string>))) {
                // A value that is not an IEnumerable<string> becomes null here, and ToList on it
                // throws.
                resourcesValuesByName[resourceName] = (resourceIdentifierValue as IEnumerable<string>).ToList();
            } else if (resourceIdentifierProperty.PropertyType.IsAssignableTo(typeof(string))) {
                // A value of another runtime type is stored as a single null entry.
                resourcesValuesByName[resourceName] = new List<string>() { resourceIdentifierValue as string };
            } else {
                // Only string or string-sequence properties may identify resources.
                throw new ResourceIdentifierBadTypeException();
            }
        }

        //Récupère toutes les authorizations de la classe
        var authAttributes = pageType.GetCustomAttributes(false).OfType<GallatroAuthorizeAttribute>();

        // Every attribute must succeed; the first failing one stops the loop and its failures are
        // shown.
        foreach (var authAttribute in authAttributes)
        {
            //Récupère toutes les contraintes sans ressource
            var processedRequirements = authAttribute.Requirements.Where(a => a.ResourceTypeIdentity == null).ToList();
            //Récupère toutes les contraintes avec ressource
            var resourceIdentifierRequirements = authAttribute.Requirements.Where(a => a.ResourceTypeIdentity != null).ToList();

            // Attributes with only resource-free requirements need no route value and skip the
            // name lookup.
            if (resourceIdentifierRequirements.Any())
            {
                //Récupère les valeurs correspondant au nom de ressource spécifié pour chaque contrainte
                if (!resourcesValuesByName.TryGetValue(authAttribute.ResourceName, out var resourceIdentifiers))
                    throw new ResourceIdentifierNotFoundException();

                // An empty identifier list would otherwise drop the resource requirements and
                // pass.
                if (!resourceIdentifiers.Any())
                {
                    throw new ResourceIdentifierNotFoundException();
                }

                //Instancie chaque contrainte avec chaque identifiant et les ajoute à la liste des contraintes.
                foreach (var r in resourceIdentifierRequirements)
                {
                    // One instance per identifier and requirement.
                    var processedResourceIdentifierRequirements = resourceIdentifiers.Select(i => r.Instantiate(i));
                    processedRequirements.AddRange(processedResourceIdentifierRequirements);
                }
            }

            var authorizationResult = await _authService.AuthorizeAsync(processedRequirements.ToArray());
            // A check for a route that has since been replaced leaves the newer check's result.
            if (routeData != RouteData) return;

            //Si l'utilisateur échoue, met à jour le composant
            if (!authorizationResult.Succeeded)
            {
                _failedRequirements = authorizationResult.FailedRequirements;
                _authorized = false;
                // Returns without StateHasChanged, so the denied view relies on the render after
                // OnParametersSetAsync.
                return;
            }
        }

        //Si l'utilisateur réussit, met à jour le composant
        _authorized = true;
        // With no attributes at all the page counts as authorized.
        StateHasChanged();
    }
}
