/*
 * Holds the fixed subject and body texts for two user-facing notices: a general failure talking to
 * the server, and a failure to intercept an attachment while offline.
 */
namespace Zenvelia.SDK.Support.Constants
{
    public static class MessageConstants
    {
        public const string ConnectionErrorSubject = "Connection to your Zenvelia server";
        public const string ConnectionErrorBody = "An error occured while communication with your Zenvelia server. Please check connection and try again later.";

        public const string SendConnectionErrorSubject = "Unable to intercept attachment";
        public const string SendConnectionErrorBody = "Unable to intercept attachment. Connect to the internet and try again.";
    }
}
