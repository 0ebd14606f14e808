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

    private string RenderBlock(params string[] ids) =>
        Render<AuthorizeCheckBlock>(p => p
            .Add(b => b.Authorizations, [new Member(), new ReadDoc()])
            .Add(b => b.ResourceIdentifiers, ids)
            .Add(b => b.Authorized, "ok")
            .Add(b => b.UnAuthorized, failed => "denied:" + RuleService.Names(failed))).Markup;

    [Theory]
    [InlineData("a", "ok")]
    [InlineData("x", "denied:doc:x")]
    public void RendersAuthorizedOrTheFailedRequirements(string id, string expected)
    {
        Assert.Equal(expected, RenderBlock(id));
    }

    [Fact]
    public void InstantiatesAResourceRuleOncePerIdentifier()
    {
        RenderBlock("a", "b");
        Assert.Equal(["Member", "doc:a", "doc:b"], _service.Seen);
    }

    [Fact]
    public void ThrowsWhenAResourceRuleHasNoIdentifier()
    {
        Assert.Throws<ResourceIdentifierNotFoundException>(() => RenderBlock());
    }
}
