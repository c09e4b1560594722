/*
 * Drives the app through the console host and checks what it prints: opened links, tracked events
 * with their button IDs, alerts, dialled numbers and sent e-mails. Run gives each test a fresh
 * output writer and an input reader that holds its alert answers, which are used in the order the
 * alerts are raised. Tests that change process-wide state, such as the DEVICE_NO_MAIL variable or
 * CrossMessaging.Current, put it back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using DalsaZa.Host;
using Plugin.Messaging;
using Xunit;

namespace DalsaZa.Tests
{
    public class JobTests
    {
        /// <summary>
        /// Starts the app as the host does, taps the named views with the given answers to its
        /// alerts on standard input, and returns what was printed.
        /// </summary>
        private static string Run(string answers, params string[] names)
        {
            var output = new StringWriter();
            // Console.SetOut and SetIn are process-wide, so anything the app prints during the
            // taps lands in this writer.
            Console.SetOut(output);
            Console.SetIn(new StringReader(answers));
            // Start makes the host platform this thread's synchronization context, so
            // continuations of async handlers are queued to it and are run by RunUntilIdle inside
            // each Tap.
            var app = Program.Start();
            foreach (var name in names)
            {
                Program.Tap(app, name);
            }
            return output.ToString();
        }

        [Theory]
        [InlineData("facebookIcon", "https://www.facebook.com/profile.php?id=100000000000001", "Facebook Button Clicked", 1)]
        [InlineData("browserIcon", "https://www.exampleschool.example/", "CC Website Button Clicked", 3)]
        [InlineData("twitterIcon", "https://twitter.com/exampleschool/", "Twitter Button Clicked", 4)]
        [InlineData("instagramIcon", "https://www.instagram.com/example_school/", "Instagram Button Clicked", 5)]
        [InlineData("ccBooksIcon", "http://www.examplebooks.example/", "CC Books Button Clicked", 7)]
        [InlineData("pinterestIcon", "https://www.pinterest.com/exampleschool/", "Pinterest Button Clicked", 8)]
        [InlineData("homeschooltestingIcon", "http://www.assessments.example/", "HSTS Website Button Clicked", 9)]
        public void IconOpensItsPageAndLogsItsEvent(string icon, string url, string eventName, int buttonId)
        {
            // RemoveEmptyEntries drops the empty piece after the last newline, so a count of two
            // means only the opened link and the event were printed, with no visible label.
            var lines = Run("", icon).Split('\n', StringSplitOptions.RemoveEmptyEntries);

            Assert.Equal(2, lines.Length);
            Assert.Equal("Opened " + url, lines[0]);
            // The Time value may be anything up to the next semicolon, so "Event: Facebook Button
            // Clicked; Time=12:00; ButtonID=1" matches the first row.
            Assert.Matches("^Event: " + eventName + "; Time=[^;]+; ButtonID=" + buttonId + "$", lines[1]);
        }

        [Theory]
        [InlineData("Yes", true)]
        [InlineData("No Thanks", false)]
        public void CallDialsOnlyWhenConfirmed(string answer, bool dials)
        {
            // The host accepts an alert only when the input line equals its Accept text, so Yes
            // dials and No Thanks does not, while the event is logged either way.
            var output = Run(answer + "\n", "callIcon");

            Assert.Contains("Alert: Dial Customer Service? / Would you like to call 555-555-0100? [Yes] [No Thanks]\n", output);
            Assert.Equal(dials, output.Contains("Dialled 555-555-0100\n"));
            Assert.Contains("ButtonID=2\n", output);
        }

        [Fact]
        public void MailIsSentWhereTheDeviceCanAndOtherwiseOffersWebmail()
        {
            var sent = Run("", "mailIcon");
            Environment.SetEnvironmentVariable("DEVICE_NO_MAIL", "1");
            string refused;
            try
            {
                // Answers are read in the order the alerts appear: OK dismisses the first alert,
                // then Okay accepts the webmail offer.
                refused = Run("OK\nOkay\n", "mailIcon");
            }
            finally
            {
                Environment.SetEnvironmentVariable("DEVICE_NO_MAIL", null);
            }

            Assert.Contains("E-mail to help@exampleschool.example, subject: Hello Customer Service!, body: I would like to ask you a question about... \n", sent);
            Assert.DoesNotContain("Alert", sent);
            Assert.Contains("ButtonID=6\n", sent);
            Assert.DoesNotContain("E-mail to", refused);
            Assert.Equal(new[] { "Alert: Oops! / Something went wrong. Please try again. [OK]", "Alert: Oops! / It looks like you don't have any usable email apps installed. We'll open up your web-browser instead. [Okay] [No Thanks]" }, refused.Split('\n').Where(l => l.StartsWith("Alert")));
            Assert.Contains("Opened https://gmail.com/\n", refused);
            Assert.Contains("ButtonID=6\n", refused);
        }

        private class ThrowingMessaging : Messaging
        {
            /// <summary>
            /// Any read of EmailMessenger throws, so the test sees how the app handles a failing
            /// mail plug-in.
            /// </summary>
            public override EmailMessenger EmailMessenger => throw new InvalidOperationException();
        }

        [Theory]
        [InlineData("Okay", true)]
        [InlineData("No Thanks", false)]
        public void MailFailureOffersWebmail(string answer, bool opens)
        {
            CrossMessaging.Current = new ThrowingMessaging();
            string output;
            try
            {
                output = Run(answer + "\n", "mailIcon");
            }
            finally
            {
                CrossMessaging.Current = new Messaging();
            }

            Assert.Contains("Alert: Oops! / It looks like you don't have any usable email apps installed. We'll open up your web-browser instead. [Okay] [No Thanks]\n", output);
            Assert.Equal(opens, output.Contains("Opened https://gmail.com/\n"));
            Assert.Contains("ButtonID=6\n", output);
        }

        [Fact]
        public void SeventeenthHeaderTapShowsTheSecret()
        {
            // Tap prints each visible label after every tap, so a single Shown line in all the
            // output means the first sixteen taps showed nothing and only the seventeenth showed
            // the secret.
            var output = Run("", Enumerable.Repeat("ccHeaderImage", 17).ToArray());

            Assert.Equal("Shown: You found the secret!\n", output);
        }
    }
}
