/*
 * Renders GallatroAuthorizationRouter for small test pages that declare rules and resource
 * identifier properties, against a RuleService that denies "Member" and "doc:x". The tests cover
 * which branch is rendered, which of two overlapping checks wins, how route values become rule
 * identifiers, and the exceptions for a missing or wrongly typed identifier.
 */
using Bunit;
using Gallatro.Authorization.Attributes;
using Gallatro.Authorization.Blazor.Attributes;
using Gallatro.Authorization.Exceptions;
using Gallatro.Authorization.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Gallatro.Authorization.Blazor.Tests;

public class RouterTests : BunitContext
{
    [GallatroAuthorize<Member>]
    public class MemberPage : ComponentBase { }

    [GallatroAuthorize<ReadDoc>("doc")]
    public class DocPage : ComponentBase { [GallatroResourceIdentifier("doc")] public string? Id { get; set; } }

    [GallatroAuthorize<ReadDoc>("doc")]
    public class DocsPage : ComponentBase { [GallatroResourceIdentifier("doc")] public List<string>? Ids { get; set; } }

    [GallatroAuthorize<ReadDoc>("other")]
    public class OtherPage : ComponentBase { [GallatroResourceIdentifier("doc")] public string? Id { get; set; } }

    [GallatroAuthorize<ReadDoc>("doc")]
    public class IntPage : ComponentBase { [GallatroResourceIdentifier("doc")] public int Id { get; set; } }

    private readonly RuleService _service = new("Member", "doc:x");

    public RouterTests() => Services.AddSingleton<IGallatroAuthorizationService>(_service);

    /// <summary>
    /// Builds route data for the page with a single route value under the given key.
    /// </summary>
    private static RouteData Route(Type page, string key, object? value) => new(page, new Dictionary<string, object?> { [key] = value });

    private IRenderedComponent<GallatroAuthorizationRouter> RenderRouter(RouteData route) =>
        Render<GallatroAuthorizationRouter>(p => p
            .Add(r => r.RouteData, route)
            .Add(r => r.Loading, "loading")
            .Add(r => r.Authorized, "ok")
            .Add(r => r.UnAuthorized, failed => "denied:" + RuleService.Names(failed)));

    /// <summary>
    /// With the defaults, the only route value is an empty key holding null, which serves pages
    /// that have no identifier property.
    /// </summary>
    private string RenderPage(Type page, string key = "", object? value = null) => RenderRouter(Route(page, key, value)).Markup;

    [Theory]
    [InlineData("a", "ok")]
    [InlineData("x", "denied:doc:x")]
    public void RendersAuthorizedOrTheFailedRequirements(string id, string expected)
    {
        Assert.Equal(expected, RenderPage(typeof(DocPage), "Id", id));
    }

    [Fact]
    public void ShowsLoadingWhileANewRouteIsCheckedAndKeepsTheLatestRoutesResult()
    {
        var cut = RenderRouter(Route(typeof(DocPage), "Id", "a"));
        _service.Hold = true;
        cut.Render(p => p.Add(r => r.RouteData, Route(typeof(DocPage), "Id", "x")));
        Assert.Equal("loading", cut.Markup);
        cut.Render(p => p.Add(r => r.RouteData, Route(typeof(DocPage), "Id", "a")));
        // Held[0] belongs to the check for "x" and Held[1] to the later check for "a". Even though
        // they are released out of order, the test expects the result for the latest route to be
        // shown.
        cut.InvokeAsync(_service.Held[1].SetResult);
        cut.InvokeAsync(_service.Held[0].SetResult);
        Assert.Equal("ok", cut.Markup);
    }

    [Fact]
    public void DeniesAPageWhoseRuleOnNoResourceFails()
    {
        Assert.Equal("denied:Member", RenderPage(typeof(MemberPage)));
    }

    [Fact]
    public void InstantiatesAResourceRuleOncePerIdentifierOfTheRouteValue()
    {
        RenderPage(typeof(DocPage), "Id", "a");
        RenderPage(typeof(DocsPage), "Ids", new List<string> { "b", "c" });
        // A single string yields one bound rule and a list yields one per element. Member is
        // absent because neither page asks for it.
        Assert.Equal(["doc:a", "doc:b", "doc:c"], _service.Seen);
    }

    [Theory]
    [InlineData(typeof(DocPage), "Other")]
    [InlineData(typeof(OtherPage), "Id")]
    public void ThrowsWhenTheResourceHasNoRouteValue(Type page, string key)
    {
        // In one case the route has no value for the marked Id property. In the other, the
        // attribute names resource "other" while the property is marked "doc".
        Assert.Throws<ResourceIdentifierNotFoundException>(() => RenderPage(page, key, "a"));
    }

    [Fact]
    public void ThrowsOnAnIdentifierPropertyOfAnotherType()
    {
        // An int property is neither a string nor a sequence of strings.
        Assert.Throws<ResourceIdentifierBadTypeException>(() => RenderPage(typeof(IntPage), "Id", 1));
    }
}
