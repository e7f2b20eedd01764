/*
 * Pins how ToUserMessage turns an error code, server text and HTTP status into what the user
 * reads. Some codes have fixed wording, two use the trimmed server text and fall back to their own
 * only when it is blank, and an unknown code uses the server text or else a message chosen by
 * status.
 */
using Agent.Services;

namespace Agent.Tests;

public class SignInMessageTests
{
    [Fact]
    public void A_fixed_message_code_ignores_the_server_text()
    {
        // The server text and status 500 are passed to show that neither changes a fixed message.
        Assert.Equal("Incorrect email or password.",
            AgentLoginErrors.ToUserMessage("invalid_credentials", "Server says no", 500));
    }

    [Theory]
    [InlineData("account_locked", "Too many failed sign-in attempts. Wait a few minutes or reset your password.")]
    [InlineData("account_deactivated", "This account has been deactivated. Contact your company administrator.")]
    public void The_guarded_codes_show_trimmed_server_text_else_their_own(string code, string fixedMessage)
    {
        Assert.Equal("Ask your admin.", AgentLoginErrors.ToUserMessage(code, "  Ask your admin. ", 403));
        // A single space counts as blank, so the code's own message is used.
        Assert.Equal(fixedMessage, AgentLoginErrors.ToUserMessage(code, " ", 403));
    }

    [Fact]
    public void An_unknown_code_shows_the_server_text_before_the_status()
    {
        Assert.Equal("Maintenance until noon.",
            AgentLoginErrors.ToUserMessage("something_new", " Maintenance until noon.", 503));
    }

    [Theory]
    [InlineData(400, "Please check the email and password you entered.")]
    [InlineData(401, "Incorrect email or password.")]
    [InlineData(403, "This account cannot sign in right now. Contact your company administrator.")]
    [InlineData(404, "sign-in service. Check that the agent is up to date.")]
    [InlineData(500, "is having trouble right now. Please try again in a few minutes.")]
    [InlineData(418, "Sign-in failed. Please try again.")]
    public void Without_server_text_an_unknown_code_falls_back_to_the_status(int status, string ending)
    {
        // Matched by ending, so the test does not repeat the service's name.
        Assert.EndsWith(ending, AgentLoginErrors.ToUserMessage("something_new", "", status));
    }
}
