// Stand-in for the device's messaging plug-in (Plugin.Messaging): it prints the number it
// dials and the e-mail it sends. DEVICE_NO_PHONE and DEVICE_NO_MAIL take those abilities away.
using System;

namespace Plugin.Messaging
{
    public static class CrossMessaging
    {
        public static Messaging Current { get; set; } = new Messaging();
    }

    public class Messaging
    {
        public virtual PhoneDialer PhoneDialer => new PhoneDialer();

        public virtual EmailMessenger EmailMessenger => new EmailMessenger();
    }

    public class PhoneDialer
    {
        /// <summary>
        /// The answer rests on an environment variable alone, while the real plug-in asks the
        /// device.
        /// </summary>
        public bool CanMakePhoneCall => Environment.GetEnvironmentVariable("DEVICE_NO_PHONE") == null;

        public void MakePhoneCall(string number)
        {
            Console.WriteLine("Dialled " + number);
        }
    }

    public class EmailMessenger
    {
        public bool CanSendEmail => Environment.GetEnvironmentVariable("DEVICE_NO_MAIL") == null;

        /// <summary>
        /// This only prints, where the real plug-in opens a mail composer.
        /// </summary>
        public void SendEmail(EmailMessage message)
        {
            Console.WriteLine("E-mail to " + message.To + ", subject: " + message.Subject + ", body: " + message.Body);
        }
    }

    public class EmailMessage
    {
        public string To, Subject, Body;
    }

    public class EmailMessageBuilder
    {
        private readonly EmailMessage message = new EmailMessage();

        public EmailMessageBuilder To(string to)
        {
            message.To = to;
            return this;
        }

        public EmailMessageBuilder Subject(string subject)
        {
            message.Subject = subject;
            return this;
        }

        public EmailMessageBuilder Body(string body)
        {
            message.Body = body;
            return this;
        }

        public EmailMessage Build()
        {
            return message;
        }
    }
}
