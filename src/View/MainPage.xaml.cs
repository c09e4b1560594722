/*
 * Wires tap gestures on the page's icons and header image to handlers that play a short scale
 * pulse, then open a link, web page, phone dialer or e-mail composer, and finally log a HockeyApp
 * event. Each icon handler runs in the same order: it resets the tapped image's rotation, awaits
 * the pulse, runs its action, and then tracks an event with a UTC time string and its own numeric
 * ButtonID. Social links go through a platform ILinker from DependencyService, web pages through
 * the Share plugin's browser, and calls and mail through the Messaging plugin. The header handler
 * keeps a tap counter and runs a rotation animation when the counter reaches its threshold.
 */
using System;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Plugin.Share;
using Plugin.Share.Abstractions;
using HockeyApp;
using System.Collections.Generic;
using DalsaZa.ViewModel;
using Plugin.Messaging;

namespace DalsaZa.View
{
	public partial class MainPage : ContentPage
	{
        /// <summary>
        /// Set on every mail tap, in either the try or the catch, so a result from an earlier tap
        /// never reaches the fallback check.
        /// </summary>
        public bool openSucceeded;
		
		/// <summary>
		/// Header tap counter. It is reset only after the animation ends, so taps made during the
		/// animation push it past 17 and are then wiped by that reset.
		/// </summary>
		private int count = 0;

		/// <summary>
		/// Shown in the confirmation prompt and passed to the dialer unchanged.
		/// </summary>
		public string ccNum = "555-555-0100";
		public string ccHomepage = "https://www.exampleschool.example/";

        public string ccTwitter = "https://twitter.com/exampleschool/";
        public string ccFacebook = "https://www.facebook.com/exampleschool/";
		public string ccFBApp = "https://www.facebook.com/profile.php?id=100000000000001";
        public string ccInstagram = "https://www.instagram.com/example_school/";
		public string gmail = "https://gmail.com/";
        public string ccBooks = "http://www.examplebooks.example/";
        public string ccPinterest = "https://www.pinterest.com/exampleschool/";
		public string HomeSchoolTestingServices = "http://www.assessments.example/";

        public string ccCustomerServiceEmail = "mailto:help@exampleschool.example";

		public string ccFacebookURI = "fb://profile/100000000000001";
		public string ccTwitterURI = "twitter://user?screen_name=exampleschool";
		public string ccPinterestURI = "pinterest://user/exampleschool";
		public string ccInstagramURI = "instagram://user?username=example_school";
		public string ccInstaUsername = "example_school";

		/// <summary>
		/// The recognizers are attached after InitializeComponent, which creates the named XAML
		/// elements. Each element gets its own recognizer and handler.
		/// </summary>
		public MainPage()
		{
            InitializeComponent();

            var tapImageHeader = new TapGestureRecognizer();
            tapImageHeader.Tapped += tapImageHeader_Tapped;
            ccHeaderImage.GestureRecognizers.Add(tapImageHeader);

			var tapImageCall = new TapGestureRecognizer();
			tapImageCall.Tapped += tapImageCall_Tapped;
			callIcon.GestureRecognizers.Add(tapImageCall);

			var tapImageBrowser = new TapGestureRecognizer();
			tapImageBrowser.Tapped += tapImageBrowser_Tapped;
			browserIcon.GestureRecognizers.Add(tapImageBrowser);

			var tapImageTwitter = new TapGestureRecognizer();
			tapImageTwitter.Tapped += tapImageTwitter_Tapped;
			twitterIcon.GestureRecognizers.Add(tapImageTwitter);

			var tapImageFacebook = new TapGestureRecognizer();
			tapImageFacebook.Tapped += tapImageFacebook_Tapped;
			facebookIcon.GestureRecognizers.Add(tapImageFacebook);
                 
			var tapImageInstagram = new TapGestureRecognizer();
			tapImageInstagram.Tapped += tapImageInstagram_Tapped;
			instagramIcon.GestureRecognizers.Add(tapImageInstagram);

			var tapImageMail = new TapGestureRecognizer();
			tapImageMail.Tapped += tapImageMail_Tapped;
			mailIcon.GestureRecognizers.Add(tapImageMail);

			var tapImageCCBooks = new TapGestureRecognizer();
			tapImageCCBooks.Tapped += tapImageCCBooks_Tapped;
			ccBooksIcon.GestureRecognizers.Add(tapImageCCBooks);
                 
			var tapImagePinterest = new TapGestureRecognizer();
			tapImagePinterest.Tapped += tapImagePinterest_Tapped;
			pinterestIcon.GestureRecognizers.Add(tapImagePinterest);
                                    
			var tapImageHomeSchoolTesting = new TapGestureRecognizer();
			tapImageHomeSchoolTesting.Tapped += tapImageHomeSchoolTesting_Tapped;
			homeschooltestingIcon.GestureRecognizers.Add(tapImageHomeSchoolTesting); 
		}

		/// <summary>
		/// The handler is async void, so an exception thrown after an await is not returned to any
		/// caller.
		/// </summary>
		async void tapImageFacebook_Tapped(object sender, EventArgs e)
		{
			((Image)sender).Rotation = 0;
			// The two awaited scales make a 125 ms pulse: 75 ms up to 1.5x, then 50 ms back to 1x.
			// The link opens only after the pulse finishes.
			await facebookIcon.ScaleTo(1.5, 75);
			await facebookIcon.ScaleTo(1, 50);

			// Get returns null when no platform has registered an ILinker. The link is then
			// skipped, but the event is still tracked.
			var linker = DependencyService.Get<ILinker>();
			if (linker != null)
			{
				linker.Link(ccFBApp);
			}

			// The properties carry the tap time as a culture-formatted UTC string. The metrics map
			// carries the numeric button id, which is 1 here.
			string eventName = "Facebook Button Clicked";
			var eventProperties = new Dictionary<string,string> {
				{"Time", DateTime.UtcNow.ToString()}
			};

			var metrics = new Dictionary<string, double>
			{
				{"ButtonID", 1}
			};


			HockeyApp.MetricsManager.TrackEvent(eventName, eventProperties, metrics);
		}

		async void tapImageCall_Tapped(object sender, EventArgs e)
		{
			((Image)sender).Rotation = 0;
			await callIcon.ScaleTo(1.5, 75);
			await callIcon.ScaleTo(1, 50);


			// DisplayAlert returns true for "Yes". On "No Thanks" nothing is dialed, but the event
			// is still logged.
			var response = await DisplayAlert("Dial Customer Service?", "Would you like to call " + ccNum+ "?", "Yes", "No Thanks");
			if (response)
			{
				var phoneDialer = CrossMessaging.Current.PhoneDialer;
				// If the device cannot place calls, the tap does nothing beyond the pulse and the
				// metrics.
				if (phoneDialer.CanMakePhoneCall)
					phoneDialer.MakePhoneCall(ccNum);
			}

			string eventName = "Call Button Clicked";
						var eventProperties = new Dictionary<string,string> {
				{"Time", DateTime.UtcNow.ToString()}
			};

						var metrics = new Dictionary<string, double>
						{
								{"ButtonID", 2}
						};
						HockeyApp.MetricsManager.TrackEvent(eventName, eventProperties, metrics);
		}

		async void tapImageBrowser_Tapped(object sender, EventArgs e)
		{
			((Image)sender).Rotation = 0;
			await browserIcon.ScaleTo(1.5, 75);
			await browserIcon.ScaleTo(1, 50);

			// The open is awaited, so the event is tracked only after the browser call returns.
			await CrossShare.Current.OpenBrowser(ccHomepage);

			string eventName = "CC Website Button Clicked";
						var eventProperties = new Dictionary<string,string> {
				{"Time", DateTime.UtcNow.ToString()}
			};

						var metrics = new Dictionary<string, double>
						{
								{"ButtonID", 3}
						};
						HockeyApp.MetricsManager.TrackEvent(eventName, eventProperties, metrics);
		}

		async void tapImageTwitter_Tapped(object sender, EventArgs e)
		{
			((Image)sender).Rotation = 0;
			await twitterIcon.ScaleTo(1.5, 75);
			await twitterIcon.ScaleTo(1, 50);

			var linker = DependencyService.Get<ILinker>();
			if (linker != null)
			{
				// Opens the Twitter web URL through the same linker path as Facebook, under button
				// id 4.
				linker.Link(ccTwitter);
			}
			string eventName = "Twitter Button Clicked";
						var eventProperties = new Dictionary<string,string> {
				{"Time", DateTime.UtcNow.ToString()}
			};

						var metrics = new Dictionary<string, double>
						{
								{"ButtonID", 4}
						};
						HockeyApp.MetricsManager.TrackEvent(eventName, eventProperties, metrics);
		}

		async void tapImageInstagram_Tapped(object sender, EventArgs e)
		{
			((Image)sender).Rotation = 0;
			await instagramIcon.ScaleTo(1.5, 75);
			await instagramIcon.ScaleTo(1, 50);
			var linker = DependencyService.Get<ILinker>();
			if (linker != null)
			{
				linker.Link(ccInstagram);
			}
			string eventName = "Instagram Button Clicked";
			var eventProperties = new Dictionary<string,string> {
				{"Time", DateTime.UtcNow.ToString()}
			};

			var metrics = new Dictionary<string, double>
			{
				{"ButtonID", 5}
			};
			HockeyApp.MetricsManager.TrackEvent(eventName, eventProperties, metrics);
		}

		async void tapImageMail_Tapped(object sender, EventArgs e)
		{
			((Image)sender).Rotation = 0;
			await mailIcon.ScaleTo(1.5, 75);
			await mailIcon.ScaleTo(1, 50);

			// An exception from the messaging plugin, or no mail client able to send, triggers the
			// webmail fallback.
			try 
			{
				// Reading the plugin's messenger is inside the try so that a failure here also
				// leads to the webmail fallback.
				var emailMessenger = CrossMessaging.Current.EmailMessenger;
				if (emailMessenger.CanSendEmail)
				{
					// Send simple e-mail to single receiver without attachments, bcc, cc etc.
					var p_body = "I would like to ask you a question about... ";
					var p_subject = "Hello Customer Service!";
					var p_email = "help@exampleschool.example";

					// Builds a plain message with a fixed recipient, subject and opening line for
					// the user to finish.
					var email = new EmailMessageBuilder()
						.To(p_email)
						.Subject(p_subject)
						.Body(p_body)
						.Build();

					emailMessenger.SendEmail(email);
				}
				else
				{
					// When no mail client can send, this alert is shown and then the fallback.
					await DisplayAlert("Oops!", "Something went wrong. Please try again.", "OK");
				}
				// Reads CanSendEmail again. It is true after a send request and false after the
				// alert, so the alert path also reaches the fallback below.
				openSucceeded = emailMessenger.CanSendEmail;
			}
			catch
			{
				openSucceeded = false;
			}

			// The fallback runs when no e-mail could be written, and the user can decline it with
			// "No Thanks".
			if(!openSucceeded)
			{
				var response = await DisplayAlert("Oops!", "It looks like you don't have any usable email apps installed. We'll open up your web-browser instead.", "Okay", "No Thanks");
                if (response)
				{
					// The fallback opens the web mail address from the gmail field in the browser.
					await CrossShare.Current.OpenBrowser(gmail);
				}
			}

			string eventName = "Mail Button Clicked";
						var eventProperties = new Dictionary<string,string> {
				{"Time", DateTime.UtcNow.ToString()}
			};

						var metrics = new Dictionary<string, double>
						{
								{"ButtonID", 6}
						};
						HockeyApp.MetricsManager.TrackEvent(eventName, eventProperties, metrics);
		}

		// reveal easter eggs if user taps 17 times on header
		async void tapImageHeader_Tapped(object sender, EventArgs e) 
		{
			// Taps 1 through 16 only increment the counter; tap 17 runs the sequence below.
			count++;
			if (count == 17)
			{
                lblSecret.IsVisible = true;
                ccHeaderImage.Rotation = 0;
                // The anchor sits at the bottom-left corner, so the image swings about that point
                // rather than about its center.
                ccHeaderImage.AnchorX = 0.0;
				ccHeaderImage.AnchorY = 1.0;

                // The easing 1 − cos(10πt)·e^(−5t) starts at 0 and oscillates through five cycles
                // with shrinking amplitude. It ends near 0.993 at t = 1, so the image wobbles
                // around 90° for 3 s before it settles.
                await ccHeaderImage.RotateTo(90, 3000, new Easing((t) => 1 - Math.Cos(10 * Math.PI * t) * Math.Exp(-5 * t)));
				// Holds the tilted image for 1 s, then springs it back to 0° over 500 ms.
				// lblSecret stays visible afterwards.
				await Task.Delay(1000);
				await ccHeaderImage.RotateTo(0, 500, Easing.SpringOut);

				count = 0;
			}
		}

		async void tapImageCCBooks_Tapped(object sender, EventArgs e)
		{
			((Image)sender).Rotation = 0;
			await ccBooksIcon.ScaleTo(1.5, 75);
			await ccBooksIcon.ScaleTo(1, 50);

			// Awaited like the homepage button, then logged with button id 7.
			await CrossShare.Current.OpenBrowser(ccBooks);

			string eventName = "CC Books Button Clicked";
						var eventProperties = new Dictionary<string,string> {
				{"Time", DateTime.UtcNow.ToString()}
			};

						var metrics = new Dictionary<string, double>
						{
								{"ButtonID", 7}
						};
						HockeyApp.MetricsManager.TrackEvent(eventName, eventProperties, metrics);
		}
		async void tapImagePinterest_Tapped(object sender, EventArgs e)
		{
			((Image)sender).Rotation = 0;
			await pinterestIcon.ScaleTo(1.5, 75);
			await pinterestIcon.ScaleTo(1, 50);

			var linker = DependencyService.Get<ILinker>();
			if (linker != null)
			{
				linker.Link(ccPinterest);
			}
			string eventName = "Pinterest Button Clicked";
						var eventProperties = new Dictionary<string,string> {
				{"Time", DateTime.UtcNow.ToString()}
			};

						var metrics = new Dictionary<string, double>
						{
								{"ButtonID", 8}
						};
						HockeyApp.MetricsManager.TrackEvent(eventName, eventProperties, metrics);
		}
		async void tapImageHomeSchoolTesting_Tapped(object sender, EventArgs e)
		{
			((Image)sender).Rotation = 0;
			await homeschooltestingIcon.ScaleTo(1.5, 75);
			await homeschooltestingIcon.ScaleTo(1, 50);

			// Opens the testing-services site in the browser, then logs button id 9, the last of
			// the ids.
			await CrossShare.Current.OpenBrowser(HomeSchoolTestingServices);

			string eventName = "HSTS Website Button Clicked";
						var eventProperties = new Dictionary<string,string> {
				{"Time", DateTime.UtcNow.ToString()}
			};

						var metrics = new Dictionary<string, double>
						{
								{"ButtonID", 9}
						};
						HockeyApp.MetricsManager.TrackEvent(eventName, eventProperties, metrics);
		}
	}
}
