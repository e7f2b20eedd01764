/*
 * Maps a sign-in failure, given as an error code, a server message and an HTTP status, to the text
 * shown to the user, preferring known codes, then the server's own wording, then a status-based
 * default.
 */
namespace Agent.Services;

public static class AgentLoginErrors
{
    public static string ToUserMessage(string code, string serverMessage, int statusCode)
    {
        // Arms are tried top to bottom, so each guarded arm must stay above its unguarded twin.
        // For "account_locked" with server text "  Try later " the result is "Try later"; with
        // blank text it is the fixed sentence.
        return code switch
        {
            "invalid_credentials" => "Incorrect email or password.",
            "account_locked" when !string.IsNullOrWhiteSpace(serverMessage) => serverMessage.Trim(),
            "account_locked" => "Too many failed sign-in attempts. Wait a few minutes or reset your password.",
            "email_not_confirmed" =>
                "Your email address is not verified yet. Open the verification link we emailed you, then sign in again.",
            "account_deactivated" when !string.IsNullOrWhiteSpace(serverMessage) => serverMessage.Trim(),
            "account_deactivated" => "This account has been deactivated. Contact your company administrator.",
            "no_active_organization" =>
                "Your account is not active in any organization. Contact your company administrator.",
            "server_configuration" => "Sign-in is temporarily unavailable. Please try again later.",
            _ when !string.IsNullOrWhiteSpace(serverMessage) => serverMessage.Trim(),
            _ => statusCode switch
            {
                400 => "Please check the email and password you entered.",
                401 => "Incorrect email or password.",
                403 => "This account cannot sign in right now. Contact your company administrator.",
                404 => "Could not reach the BrivoZa sign-in service. Check that the agent is up to date.",
                >= 500 => "BrivoZa is having trouble right now. Please try again in a few minutes.",
                _ => "Sign-in failed. Please try again.",
            },
        };
    }
}
