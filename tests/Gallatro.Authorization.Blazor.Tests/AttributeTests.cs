/*
 * Builds the authorization attributes directly and checks the rule instances they create, using
 * RuleService.Names to turn each requirement list into a string that can be compared.
 */
using Gallatro.Authorization.Blazor.Attributes;
using Xunit;

namespace Gallatro.Authorization.Blazor.Tests;

public class AttributeTests
{
    public class NeedsArgument(string id) : IGallatroAuthorize
    {
        public string? ResourceTypeIdentity => id;
        public IGallatroAuthorize Instantiate(string resourceIdentifier) => this;
    }

    [Fact]
    public void InstantiatesTheRuleTypes()
    {
        var byTypes = new GallatroAuthorizeAttribute("doc", typeof(Member), typeof(ReadDoc));
        var generic = new GallatroAuthorizeAttribute<ReadDoc>("doc");

        // The rule types are created without being bound, so ReadDoc has a null Id and is named
        // "doc:". The list keeps the order the types were given in, which gives "Member,doc:".
        Assert.Equal("doc Member,doc:", byTypes.ResourceName + " " + RuleService.Names(byTypes.Requirements));
        Assert.Equal("doc doc:", generic.ResourceName + " " + RuleService.Names(generic.Requirements));
        Assert.Equal("Member", RuleService.Names(new NabuAuthorizeAttribute(typeof(Member)).Requirements));
        Assert.Equal("doc:", RuleService.Names(new NabuAuthorizeAttribute<ReadDoc>().Requirements));
    }

    [Fact]
    public void RefusesATypeThatIsNoRule()
    {
        // Both attributes are expected to throw ArrayTypeMismatchException for a type that does
        // not implement IGallatroAuthorize.
        Assert.Throws<ArrayTypeMismatchException>(() => new GallatroAuthorizeAttribute(typeof(string)));
        Assert.Throws<ArrayTypeMismatchException>(() => new NabuAuthorizeAttribute(typeof(string)));
    }

    [Fact]
    public void RefusesARuleWithoutParameterlessConstructor()
    {
        // NeedsArgument has only a constructor that takes an argument, so both attributes are
        // expected to throw ArgumentException.
        Assert.Throws<ArgumentException>(() => new GallatroAuthorizeAttribute(typeof(NeedsArgument)));
        Assert.Throws<ArgumentException>(() => new NabuAuthorizeAttribute(typeof(NeedsArgument)));
    }
}
