// Stand-in for the Windows Runtime: Windows.ApplicationModel.Email; the compose window is a line on
// the host's screen ("email: to | subject | body").
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Windows.ApplicationModel.Email
{
    public static class EmailManager
    {
        public static Task ShowComposeNewEmailAsync(EmailMessage message)
        {
            StandIn.Screen.Show("email", string.Join(", ", message.To.Select(r => r.Address)) + " | " + message.Subject + " | " + message.Body);
            return Task.CompletedTask;
        }
    }

    public sealed class EmailMessage
    {
        public string Subject { get; set; } = "";
        public string Body { get; set; } = "";
        public IList<EmailRecipient> To { get; } = new List<EmailRecipient>();
    }

    public sealed class EmailRecipient
    {
        public EmailRecipient(string address)
        {
            Address = address;
        }

        public string Address { get; }
    }
}
