/*
 * Renders AuthorizeCheckBlock with a Member rule and a ReadDoc rule against a RuleService that
 * denies only "doc:x". Each branch renders as a plain string, so the markup shows which branch
 * ran.
 */
using Bunit;
using Gallatro.Authorization.Exceptions;
using Gallatro.Authorization.Services;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Gallatro.Authorization.Blazor.Tests;

public class CheckBlockTests : BunitContext
{
    private readonly RuleService _service = new("doc:x");

    public CheckBlockTests() => Services.AddSingleton<IGallatroAuthorizationService>(_service);

    private IRenderedComponent<AuthorizeCheckBlock> RenderBlockComponent(params string[] ids) =>
        Render<AuthorizeCheckBlock>(p => p
            .Add(b => b.Authorizations, [new Member(), new ReadDoc()])
            .Add(b => b.ResourceIdentifiers, ids)
            .Add(b => b.Loading, "loading")
            .Add(b => b.Authorized, "ok")
            .Add(b => b.UnAuthorized, failed => "denied:" + RuleService.Names(failed)));

    private string RenderBlock(params string[] ids) => RenderBlockComponent(ids).Markup;

    [Theory]
    [InlineData("a", "ok")]
    [InlineData("x", "denied:doc:x")]
    public void RendersAuthorizedOrTheFailedRequirements(string id, string expected)
    {
        // For "x", Member passes and only the bound ReadDoc fails, which gives "denied:doc:x".
        Assert.Equal(expected, RenderBlock(id));
    }

    [Fact]
    public void ShowsLoadingWhileNewIdentifiersAreCheckedAndKeepsTheLatestResult()
    {
        var cut = RenderBlockComponent("a");
        _service.Hold = true;
        cut.Render(p => p.Add(b => b.ResourceIdentifiers, ["x"]));
        Assert.Equal("loading", cut.Markup);
        cut.Render(p => p.Add(b => b.ResourceIdentifiers, ["a"]));
        // Held[0] is the held check for "x" and Held[1] the later one for "a". The later check is
        // released first and the earlier one last, and the markup staying "ok" means the stale
        // denial is expected to be ignored.
        cut.InvokeAsync(_service.Held[1].SetResult);
        cut.InvokeAsync(_service.Held[0].SetResult);
        Assert.Equal("ok", cut.Markup);
    }

    [Fact]
    public void InstantiatesAResourceRuleOncePerIdentifier()
    {
        RenderBlock("a", "b");
        // Member appears once, while ReadDoc is bound once for each of the two identifiers, in
        // order.
        Assert.Equal(["Member", "doc:a", "doc:b"], _service.Seen);
    }

    [Fact]
    public void ThrowsWhenAResourceRuleHasNoIdentifier()
    {
        Assert.Throws<ResourceIdentifierNotFoundException>(() => RenderBlock());
    }
}
