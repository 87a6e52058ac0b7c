/*
 * Checks that a Current value set on Environments reads back unchanged through the IEnvironments
 * interface.
 */
using Unity.Services.Core.Environments.Internal;
using Xunit;

public class EnvironmentsTests
{
    [Fact]
    public void TheCurrentEnvironmentIsReadBackThroughIEnvironments()
    {
        IEnvironments environments = new Environments { Current = "staging" };
        Assert.Equal("staging", environments.Current);
    }
}
