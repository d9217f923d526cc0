/*
 * Shows a member's ID card that flips between front and back on a swipe and lets the member email
 * or fax it. The constructor binds the front to the card view model and decides once which back
 * face to use. Each swipe toggles a flag, runs the flip animation and then sets which of the three
 * faces is visible. Sharing goes through an action sheet whose chosen string selects a handler.
 * The handlers validate any typed address or number, call the view model's send method with the
 * member id, and report its boolean result in an alert, while IsNavigating stops a second tap from
 * starting another back navigation or share flow during an await.
 */
using WelsaVan.Core.ViewModels;
using Sentry;
using System.Text.RegularExpressions;
using System;
using System.Threading.Tasks;
using System.Xml.Serialization;
using WelsaVan.Resources.Animations;
using WelsaVan.Core;
using WelsaVan.Core.Converters;

namespace WelsaVan.Views.Card;

public partial class CardPopup : BaseContentPage
{
        /// <summary>
        /// The entries are matched by exact text in the switch of ShareLabel_Tapped, so renaming
        /// one here needs the same change there.
        /// </summary>
        static readonly string[] choices = ["Email", "Fax", "Email To Someone Else"];
	readonly FlipAnimation _flipAnimation = new FlipAnimation();
	/// <summary>
	/// Tracks which face should show; it is toggled before the animation runs, so during the
	/// animation it already names the face being turned to.
	/// </summary>
	bool frontIsVisible = true;
        private readonly CardVM cardVM;
        readonly Regex emailRegex = new(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.None, TimeSpan.FromSeconds(2));
        readonly PhoneNumberConverter phoneNumberConverter = new();
        /// <summary>
        /// Fixed at construction; chooses which back face a swipe to the back shows.
        /// </summary>
        private readonly bool UseSytanexBack;

        public CardPopup(CardVM card)
        {
                cardVM = card;
                InitializeComponent();
                HeaderView.SetTitle("Member Card");
                StandardFront.BindingContext = cardVM;
                // Compared as an exact string, so any other group id gets the standard back.
                UseSytanexBack = cardVM.Plan.GroupId == "107999";
        }

        async void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
	{
                SentrySdk.AddBreadcrumb("Card Swiped");
                // Left swipes start the turn at 180 degrees and right swipes at -180, both ending
                // at 0, so the card appears to rotate in the swipe's direction.
                if (e.Direction == SwipeDirection.Left)
		{
			_flipAnimation.Direction = FlipAnimation.FlipDirection.Left;
			_flipAnimation.EndPoint = 0;
			_flipAnimation.StartPoint = 180;
		}
		else
		{
			_flipAnimation.Direction = FlipAnimation.FlipDirection.Right;
			_flipAnimation.EndPoint = 0;
			_flipAnimation.StartPoint = -180;
		}
		frontIsVisible = !frontIsVisible;
		await Card.Animate(_flipAnimation);
		// Waits a further half of the animation duration, e.g. 500 ms for a duration of 1000,
		// before the faces are swapped.
		await Task.Delay(Convert.ToInt32(_flipAnimation.Duration) / 2);
                // Set the real front and back visibility once the animation is finished
                if (frontIsVisible)
                {
                        StandardFront.IsVisible = true;
                        StandardBack.IsVisible = false;
                        SytanexBack.IsVisible = false;
                }
                else if (UseSytanexBack)
                {
                        StandardFront.IsVisible = false;
                        StandardBack.IsVisible = false;
                        SytanexBack.IsVisible = true;
                }
                else
                {
                        StandardFront.IsVisible = false;
                        StandardBack.IsVisible = true;
                        SytanexBack.IsVisible = false;
                }
        }

        async void Back_Tapped(object sender, EventArgs e)
        {
                // The flag is cleared only after PopAsync completes, so taps made while the pop is
                // pending are ignored.
                if (IsNavigating)
                        return;
                IsNavigating = true;
                await Navigation.PopAsync();
                IsNavigating = false;
        }

        async void ShareLabel_Tapped(object sender, EventArgs e)
        {
                if (IsNavigating) return;
                IsNavigating = true;
                // Prompt the user for type of sharing of card (i.e. send by email or fax)
                string? choice = await DisplayActionSheet("Who would you like to send your member ID card to?", "Cancel", null, choices);
                SentrySdk.AddBreadcrumb($@"Share Card Tapped. ShareType: {choice}");
                switch (choice)
                {
                        case "Email":
                                await HandleSelfEmail();
                                break;
                        case "Fax":
                                await HandleFax();
                                break;
                        case "Email To Someone Else":
                                await HandleEmail();
                                break;
                        default:
                                break;
                }
                IsNavigating = false;
        }

        void DisplayEmailSuccess(string email)
        {
                DisplayAlert("Success!", "This card has been e-mailed to\n" + email + ".", "Ok");
        }

        void DisplayFaxSuccess(string phone)
        {
                // The raw entry, not the stripped digits, goes to the converter with "phone" as
                // parameter, so the alert shows it in the converter's format.
                var p = phoneNumberConverter.Convert(phone, typeof(string), "phone", System.Globalization.CultureInfo.CurrentCulture);
                DisplayAlert("Success!", $"This card has been faxed to\n{p}.", "Ok");
        }

        void DisplayEmailError(string reason)
        {
                DisplayAlert("Error!", "This card was not e-mailed because\n" + reason + ".", "Ok");
        }

        void DisplayFaxError(string reason)
        {
                DisplayAlert("Error!", "This card was not faxed because\n" + reason + ".", "Ok");
        }

        async Task HandleSelfEmail()
        {
                // The address comes from the view model, so self-email involves no prompt and no
                // format check.
                string email = cardVM.GetMemberEmail();
                if (await cardVM.SendEmail(cardVM.Member.Id, email))
                {
                        DisplayEmailSuccess(email);
                }
                else
                {
                        DisplayEmailError("Email Send Error");
                }
        }

        async Task HandleEmail()
        {
                string emailResult = await DisplayPromptAsync("Who Would you like to email this card to?", "By tapping \"Send\" I authorize the recipient of this card to access the protected health information contained therein.", "Send");
                // Null, empty and the literal text "Cancel" all count as no entry, and the method
                // returns without any alert.
                if (!String.IsNullOrEmpty(emailResult) && emailResult != "Cancel")
                {
                        if (emailRegex.IsMatch(emailResult))
                        {
                                // SendEmail gets the member id and the typed address; its boolean
                                // result picks the success or error alert.
                                if (await cardVM.SendEmail(cardVM.Member.Id, emailResult))
                                {
                                        DisplayEmailSuccess(emailResult);
                                }
                                else
                                {
                                        DisplayEmailError("Email Send Error");
                                }
                        }
                        else
                        {
                                DisplayEmailError("it was an Invalid Email");
                        }
                }
        }

        async Task HandleFax()
        {
                // Exactly ten digits: the area code and the number.
                Regex numRegex = new(@"^[0-9]{10}$", RegexOptions.None, TimeSpan.FromSeconds(2));
                string regexStrip = @"\D"; //Anything that is not a digit 
                // maxLength 14 leaves room for a formatted entry such as "(555) 123-4567", exactly
                // 14 characters, which strips to ten digits.
                string result = await DisplayPromptAsync("Who Would you like to fax this card to?", "By tapping \"Send\" I authorize the recipient of this card to access the protected health information contained therein.", "Send", maxLength: 14);
                if (!String.IsNullOrEmpty(result) && result != "Cancel")
                {
                        // All non-digits are stripped first, so punctuation and spaces in the
                        // entry do not count against the ten digits.
                        if (numRegex.IsMatch(Regex.Replace(result, regexStrip, String.Empty, RegexOptions.None, TimeSpan.FromSeconds(2))))
                        {
                                // A leading "1" is put before the ten stripped digits, so "(555)
                                // 123-4567" is sent as "15551234567".
                                if (await cardVM.SendFax(cardVM.Member.Id, "1" + Regex.Replace(result, regexStrip, String.Empty, RegexOptions.None, TimeSpan.FromSeconds(2))))
                                {
                                        DisplayFaxSuccess(result);
                                }
                                else
                                {
                                        DisplayFaxError("Fax Send Error");
                                }
                        }
                        else
                        {
                                // Reached when the stripped entry has other than ten digits, e.g.
                                // "555-1234" strips to seven.
                                DisplayFaxError("it was an Invalid Number");
                        }
                }
        }
}
