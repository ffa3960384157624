// Stand-in for Xamarin.Essentials.Email: the composed message, and a copy of each attachment, are
// written to the outbox folder under ANDROID_DATA_DIR.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class EmailAttachment
    {
        public EmailAttachment(string fullPath, string contentType)
        {
            FullPath = fullPath;
            ContentType = contentType;
        }

        public string FullPath { get; }

        public string ContentType { get; }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; } = new List<string>();

        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            // This never throws FeatureNotSupportedException, which Essentials throws when the
            // device has no way to send email.
            var outbox = Directory.CreateDirectory(Path.Combine(Platform.DataDirectory, "outbox", DateTime.UtcNow.ToString("yyyyMMddHHmmssfff"))).FullName;
            var text = new StringBuilder();
            text.AppendLine("To: " + string.Join(", ", message.To ?? new List<string>()));
            text.AppendLine("Subject: " + message.Subject);
            foreach (var attachment in message.Attachments ?? new List<EmailAttachment>())
            {
                var copy = Path.Combine(outbox, Path.GetFileName(attachment.FullPath));
                File.Copy(attachment.FullPath, copy, true);
                text.AppendLine($"Attachment: {copy} ({attachment.ContentType})");
            }
            text.AppendLine();
            text.Append(message.Body);
            File.WriteAllText(Path.Combine(outbox, "message.txt"), text.ToString());
            Console.WriteLine($"Email: '{message.Subject}' composed in {outbox}");
            return Task.CompletedTask;
        }
    }
}
