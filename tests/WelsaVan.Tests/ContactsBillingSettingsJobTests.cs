/*
 * Signs in and walks the Contacts, Billing and Settings tabs through PhoneSession. The assertions
 * read the screen, the Transcript lines that dialling, browsing and map launches leave, and the
 * stored preferences. Contacts are checked for each family member's doctor, for every dial and
 * link, and for sections that appear only once after repeated back-and-forth. Billing is checked
 * for its figures, its outside links and the not-found alert; Settings for privacy choices, legal
 * pages and sign-out.
 */
using System.Text.RegularExpressions;

namespace WelsaVan.Tests;

/// <summary>
/// Contacts, billing and settings walked on the phone stand-in.
/// </summary>
public class ContactsBillingSettingsJobTests
{
    const string Accepted = "{\"legal\":\"True\"}";

    [Fact]
    public void Contacts_dial_and_open_their_pages_and_rebuild_without_repeats()
    {
        using var phone = new PhoneSession(Accepted);
        phone.SignIn("robin.quill@example.com", "Harbor#2026");
        phone.Do("tap Contacts");
        // Each family member gets a doctor entry, and a member without a doctor gets a placeholder
        // line.
        Assert.Contains("Robin's Doctor\n  Maya Lindqvist, MD\n  (916) 555-0142", phone.Screen);
        Assert.Contains("Jordan has no Doctor", phone.Screen);
        phone.Do("tap Emergency Services", "tap Ada's Doctor");
        // Dial lines hold bare digits, such as 9165550167 for the tapped doctor.
        Assert.Contains("[dialer] 911", phone.Transcript);
        Assert.Contains("[dialer] 9165550167", phone.Transcript);

        // Each contact page is opened and then left with back, so the list is shown again several
        // times before the counts below.
        phone.Do("tap Advice Nurse Line", "tap Phone", "back", "tap Behavioral Health Services", "tap Phone", "back",
            "tap Assist America", "tap assistamerica.com", "tap Play Store", "back", "tap Premium Billing", "tap Phone", "back", "tap Customer Service");
        Assert.Contains("(555) 010-0199", phone.Screen);
        phone.Do("tap Address", "back");
        foreach (var done in new[] { "[dialer] 5550100160", "[dialer] 5550100170", "[browser] https://www.assistamerica.com",
                     "[browser] https://play.google.com/store/search?q=assist%20america", "[dialer] 5550100190",
                     "[launcher] geo:0,0?q=100%20Sample%20Plaza%20Dr.%2C%20Suite%20100%2C%20Springfield%2C%20CA%2090000" })
            Assert.Contains(done, phone.Transcript);
        // A single match for each section shows that returning to the list does not add its
        // sections a second time.
        Assert.Single(Regex.Matches(phone.Screen, "Primary Care Providers"));
        Assert.Single(Regex.Matches(phone.Screen, "Customer Service"));

        phone.Do("tap Settings", "tap Sign Out", "SIGN OUT");
        phone.SignIn("sam.ortiz@example.com", "Canopy#2026");
        phone.Do("tap Contacts", "tap Customer Service");
        // A different account shows a different number for the same entry, so the list follows the
        // member who is signed in.
        Assert.Contains("(555) 010-0142", phone.Screen);
    }

    [Fact]
    public void Map_links_that_no_app_opens_leave_the_pages_answering_taps()
    {
        // The extra argument makes map links fail to open. The dial taps after them must still be
        // recorded, and no host failure may be logged.
        using var phone = new PhoneSession(Accepted, "--no-maps-app");
        phone.SignIn("robin.quill@example.com", "Harbor#2026");
        phone.Do("tap Contacts", "tap Customer Service", "tap Address", "tap Phone", "back", "tap Member", "tap Primary Care Provider", "tap OK", "tap Address", "tap Call Doctor");
        Assert.DoesNotContain("[host] the app failed", phone.Transcript);
        Assert.Contains("[dialer] 5550100199", phone.Transcript);
        Assert.Contains("[dialer] 9165550142", phone.Transcript);
    }

    [Fact]
    public void Billing_shows_the_bill_and_opens_pay_now_and_the_statement()
    {
        using var phone = new PhoneSession(Accepted);
        phone.SignIn("robin.quill@example.com", "Harbor#2026");
        phone.Do("tap Billing");
        // The shown figures fit 1,248.60 − 123.45 = 1,125.15, and a payment method is listed.
        foreach (var shown in new[] { "INV-7734021", "$1,248.60", "$123.45", "$1,125.15", "ACH" })
            Assert.Contains(shown, phone.Screen);
        Assert.DoesNotContain("No payments on file.", phone.Screen);

        phone.Do("type AmountEntry 45.50", "tap Pay Now", "tap View Latest Statement");
        // The typed 45.50 appears in the pay link along with the subscriber ID. The session value
        // changes each run, so a pattern is matched instead of fixed text.
        Assert.Matches(@"\[browser\] https://pay\.welsavan\.example/checkout\?session=[\w-]+&subscriber=W1000001001&amount=45\.50", phone.Transcript);
        Assert.Contains("[browser] https://billing.welsavan.example/statements/INV-7734021.pdf", phone.Transcript);
    }

    [Fact]
    public void Billing_not_found_for_the_subscriber_shows_the_alert_and_keeps_what_was_shown()
    {
        using var phone = new PhoneSession(Accepted);
        phone.SignIn("robin.quill@example.com", "Harbor#2026");
        // Billing loads for the current plan first. The plan year is then switched to W1000001101
        // from the member home before returning to Billing.
        phone.Do("tap Billing", "tap Member", "tap RightViewHistoryLabel", "tap W1000001101", "tap Billing");
        Assert.Contains("[alert] Billing: Billing Not Found", phone.Screen);
        phone.Do("OK");
        // After the alert the earlier invoice is still on screen, so the failed load did not clear
        // the page.
        Assert.Contains("INV-7734021", phone.Screen);
    }

    [Fact]
    public void Settings_keep_privacy_choices_open_legal_pages_and_sign_out()
    {
        using var phone = new PhoneSession(Accepted);
        phone.SignIn("robin.quill@example.com", "Harbor#2026");
        // Ticked boxes are stored as "True" strings under their preference names once the page is
        // left.
        phone.Do("tap Settings", "tap Privacy Preferences", "tap CheckBox1", "tap CheckBox2", "tap Back");
        Assert.Contains("\"DisplayEmail\":\"True\"", phone.Preferences);
        Assert.Contains("\"CollectGeolocationData\":\"True\"", phone.Preferences);

        phone.Do("tap Privacy Notice");
        Assert.Contains("== PrivacyPage", phone.Screen);
        phone.Do("back", "tap End User License Agreement");
        Assert.Contains("== EULAPage", phone.Screen);
        // CANCEL on the sign-out question stays on Settings.
        phone.Do("back", "tap Sign Out", "CANCEL");
        Assert.Contains("== SettingsPage", phone.Screen);
        phone.Do("tap Sign Out", "SIGN OUT");
        Assert.Contains("E-mail address: robin.quill@example.com", phone.Screen);

        // The legal pages can also be reached from the signed-out sign-in page, which shows the
        // app version.
        phone.Do("tap LegalLabel");
        Assert.Contains("App Version 1.0.0", phone.Screen);
        phone.Do("tap Privacy Notice", "back", "tap End User License Agreement");
        Assert.Contains("== EULAPage", phone.Screen);
        phone.Do("back", "back");
        // A second account then signs in on the same session and sees its own ID.
        phone.SignIn("sam.ortiz@example.com", "Canopy#2026");
        Assert.Contains("Sam Ortiz", phone.Screen);
        Assert.Contains("W1000002002", phone.Screen);
    }
}
