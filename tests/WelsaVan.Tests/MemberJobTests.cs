/*
 * Walks the member home, the family-member and plan-year pickers, the provider page and the ID
 * card through PhoneSession. It signs in as the family subscriber, and in some tests then as a
 * second account that is a plain plan member. Assertions read the screen and the Transcript, where
 * dialling, browsing, map launches, mail and fax each leave a tagged line. Each test creates its
 * own session, so a choice made in one test never reaches another.
 */
namespace WelsaVan.Tests;

/// <summary>
/// The member home, plan years, the provider page and the card walked on the phone stand-in, as the
/// family subscriber and as the group-107999 member.
/// </summary>
public class MemberJobTests
{
    const string Accepted = "{\"legal\":\"True\"}";

    [Fact]
    public void Member_home_shows_the_member_and_plan_and_calls_and_opens_the_plan()
    {
        using var phone = new PhoneSession(Accepted);
        phone.SignIn("robin.quill@example.com", "Harbor#2026");
        // The lone initial is matched on its own line. An asterisk marks copays applied after the
        // deductible, and the tab bar lists Billing for this subscriber.
        foreach (var shown in new[] { "\n  R\n", "Robin Quill", "Plan Subscriber", "W1000001001", "Maya Lindqvist", "Active",
                     "WelsaVan Gold 20 Family", "HMO", "$20\n  Office Visit", "20%*\n  Emergency Room", "* After Deductible", "Billing | Settings" })
            Assert.Contains(shown, phone.Screen);

        phone.Do("tap Call Doctor", "tap Advice Nurse", "tap View Plan PDF");
        Assert.Contains("[dialer] 9165550142", phone.Transcript);
        Assert.Contains("[dialer] 5550100160", phone.Transcript);
        Assert.Contains("[browser] https://www.welsavan.example/plans/gold-20-family.pdf", phone.Transcript);

        phone.Do("tap Settings", "tap Sign Out", "SIGN OUT");
        phone.SignIn("sam.ortiz@example.com", "Canopy#2026");
        Assert.Contains("Plan Member", phone.Screen);
        Assert.Contains("High Deductible Health Plan", phone.Screen);
        // The second account is a plain member on a high-deductible plan, and its tab bar has no
        // Billing tab.
        Assert.Contains("-- tabs: [Member] | Contacts | Settings", phone.Screen);
    }

    [Fact]
    public void Switch_family_member_and_plan_year()
    {
        using var phone = new PhoneSession(Accepted);
        phone.SignIn("robin.quill@example.com", "Harbor#2026");
        // RightViewLabel opens the family-member picker.
        phone.Do("tap RightViewLabel");
        Assert.Contains("== MemberSelectPage", phone.Screen);
        phone.Do("tap Jordan");
        Assert.Contains("Jordan Quill", phone.Screen);
        // A dependent without a doctor shows None, and the card opened next carries the
        // dependent's name.
        Assert.Contains("Primary Care Provider\n  None", phone.Screen);
        phone.Do("tap View Card");
        Assert.Contains("Jordan Quill", phone.Screen);

        // The history label opens the plan-year picker; picking W1000001101 shows the plan for
        // next year.
        phone.Do("back", "tap RightViewHistoryLabel");
        Assert.Contains("== PlanSelectView", phone.Screen);
        phone.Do("tap W1000001101");
        Assert.Contains("WelsaVan Gold 25 Family", phone.Screen);
        // The expected start is built from today's year, so the check stays correct as years pass.
        Assert.Contains($"Starts 01/01/{DateTime.Today.Year + 1}", phone.Screen);
        Assert.Contains("Robin Quill", phone.Screen);
    }

    [Fact]
    public void Provider_page_shows_the_doctor_calls_and_maps_and_without_one_offers_the_website()
    {
        using var phone = new PhoneSession(Accepted);
        phone.SignIn("robin.quill@example.com", "Harbor#2026");
        // The provider page first shows a notice that has to be dismissed.
        phone.Do("tap Primary Care Provider");
        Assert.Contains("Please Note", phone.Screen);
        phone.Do("tap OK");
        foreach (var shown in new[] { "Maya Lindqvist, MD", "Riverbend Medical Group", "PCP-20417", "(916) 555-0142",
                     "1200 Alder Street Suite 310 Sacramento, CA 95816", "American Board of Family Medicine", "Swedish", "Alder Park Medical Center" })
            Assert.Contains(shown, phone.Screen);
        phone.Do("tap Call Doctor", "tap Address");
        Assert.Contains("[dialer] 9165550142", phone.Transcript);
        // The map link encodes spaces as %20 and joins the address parts with encoded commas.
        Assert.Contains("[launcher] geo:0,0?q=1200%20Alder%20Street%2C%20Suite%20310%2C%20Sacramento%2C%20CA%2095816", phone.Transcript);

        // A dependent without a doctor gets a message that offers the website instead.
        phone.Do("back", "tap RightViewLabel", "tap Jordan", "tap Primary Care Provider");
        Assert.Contains("You have no primary care provider assigned", phone.Screen);
        phone.Do("Visit Website");
        Assert.Contains("[browser] https://www.welsavan.example", phone.Transcript);
    }

    [Fact]
    public void Member_card_turns_over_and_is_shared_by_email_and_fax()
    {
        using var phone = new PhoneSession(Accepted);
        phone.SignIn("robin.quill@example.com", "Harbor#2026");
        phone.Do("tap View Card");
        foreach (var shown in new[] { "Robin Quill", "Prime", "Rx Number", "X30000", "$1,000", "[image covered_california_logo.png]" })
            Assert.Contains(shown, phone.Screen);
        // Swiping left shows the back of the card and swiping right turns it over again; this
        // subscriber's card back has no pharmacy link.
        phone.Do("swipe Card left");
        Assert.Contains("BIN 610011", phone.Screen);
        Assert.DoesNotContain("optumrx.com", phone.Screen);
        phone.Do("swipe Card right");
        Assert.Contains("Rx Number", phone.Screen);

        // Email goes to the signed-in address. Email to someone else checks the typed address and
        // refuses text without an at sign.
        phone.Do("tap ShareLabel", "Email");
        Assert.Contains("This card has been e-mailed to robin.quill@example.com.", phone.Screen);
        phone.Do("Ok", "tap ShareLabel", "Email To Someone Else", "not-an-address");
        Assert.Contains("it was an Invalid Email", phone.Screen);
        phone.Do("Ok", "tap ShareLabel", "Fax", "(555) 123-4567");
        Assert.Contains("This card has been faxed to (555) 123-4567.", phone.Screen);
        Assert.Contains("[mail] to robin.quill@example.com: member ID card of Robin Quill (W1000001001)", phone.Transcript);
        // The fax number typed with punctuation is sent as 15551234567: digits only, with a
        // leading 1.
        Assert.Contains("[fax] to 15551234567: member ID card of Robin Quill (W1000001001)", phone.Transcript);

        phone.Do("Ok", "back", "tap Settings", "tap Sign Out", "SIGN OUT");
        phone.SignIn("sam.ortiz@example.com", "Canopy#2026");
        phone.Do("tap View Card");
        // The second account's card has no Rx Number and shows its own logo, and its back carries
        // a pharmacy link.
        Assert.DoesNotContain("Rx Number", phone.Screen);
        Assert.Contains("[image canopy_logo.png]", phone.Screen);
        phone.Do("swipe Card left");
        Assert.Contains("optumrx.com/sytanex", phone.Screen);
    }
}
