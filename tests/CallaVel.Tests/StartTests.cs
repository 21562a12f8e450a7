/*
 * Checks that invalid settings stop the adapter from being resolved, with one
 * OptionsValidationException whose message lists every broken rule.
 */
using Microsoft.Extensions.Options;

namespace CallaVel.Tests;

public class StartTests
{
    [Fact]
    public void Settings_breaking_every_rule_fail_the_start_with_each_message()
    {
        // Only BaseAddress, which is not a URL, and a half-second ExpirationTtl are set.
        // PaymentMethods and Banks are left empty, so they break their minimum-count rules.
        var settings = new Dictionary<string, string?>
        {
            [TestHost.Section + "BaseAddress"] = "not a url",
            [TestHost.Section + "ExpirationTtl"] = "00:00:00.5",
        };

        var error = Assert.Throws<OptionsValidationException>(() => TestHost.Adapter(settings));

        Assert.Contains("'BaseAddress' should be an valid Url", error.Message);
        Assert.Contains("'PaymentMethods' should have a 1 configured method at least", error.Message);
        Assert.Contains("'ExpirationTtl' should not be less than 1 second", error.Message);
        Assert.Contains("'Banks' should have a 1 configured bank at least", error.Message);
    }
}
