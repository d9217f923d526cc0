/*
 * Checks the display rules of CardVM, ContactsVM and BillingVM by building them directly, passing
 * null for dependencies the checked paths do not use. Data that would come from the server is
 * given as JSON through Answering, which wraps an AnswerHandler in the Api the view models call.
 * The billing test switches the current culture to de-DE to check that amounts are parsed and
 * formatted independently of it.
 */
using System.Globalization;
using WelsaVan.Core.Helpers;
using WelsaVan.Core.Models;
using WelsaVan.Core.Services.Api;
using WelsaVan.Core.Services.MemberService;
using WelsaVan.Core.ViewModels;

namespace WelsaVan.Tests;

/// <summary>
/// The rules of the card, contacts and billing view models, with the service answering from test data.
/// </summary>
public class ViewModelRuleTests
{
    /// <summary>
    /// Builds a real Api whose HttpClient sends through CoreRulesTests.AnswerHandler created with
    /// the given JSON.
    /// </summary>
    static Api Answering(string json) =>
        new(new SingletonHttpClient(new HttpClient(new CoreRulesTests.AnswerHandler(json))));

    [Fact]
    public void Card_names_the_network_sizes_long_names_and_picks_limits_and_logo()
    {
        var pcp = new Pcp { Id = "P1", MedicalGroup = "Canopy Health Medical Group" };
        // The network is given with spaces and in lower case; the card is expected to show it as
        // "Prime" at size 20.
        var plan = new Plan { Network = " e ", GroupId = "X30000", FamilyIndicator = true };
        // With FamilyIndicator set, the deductible text uses SingleFamily, so 1000 shows instead
        // of 500; no out-of-pocket limit is set, giving "N/A".
        plan.ProductLimits.Deductible = new ProductLimit { Single = 500, SingleFamily = 1000 };
        var card = new CardVM(new SubMember { FirstName = "Alexandra", LastName = "Quill", PrimaryCareProvider = pcp }, plan, null!);

        Assert.Equal("Prime", card.GroupCode);
        Assert.Equal(20, card.GroupCodeSize);
        Assert.Equal(22, card.NameFontSize);
        Assert.Equal(1000m.ToString("C0"), card.DeductibleText);
        Assert.Equal("N/A", card.OOPText);
        Assert.Equal("canopy_logo.png", card.ExtraLogo);
        Assert.True(card.IsPCP);
        Assert.True(card.ShowRx);

        var hsa = new Plan { Network = "c", GroupId = "107999", Type = "HSA" };
        var single = new CardVM(new SubMember { FirstName = "Sam", LastName = "Ortiz" }, hsa, null!);
        Assert.Equal("C", single.GroupCode);
        Assert.Equal(24, single.GroupCodeSize);
        // The shorter name "Sam Ortiz" gets font size 30, where "Alexandra Quill" got 22.
        Assert.Equal(30, single.NameFontSize);
        Assert.Equal(string.Empty, single.ExtraLogo);
        Assert.False(single.IsPCP);
        Assert.False(single.ShowRx);
        Assert.Equal("High Deductible Health Plan", single.PlanType);
        // A null medical group is expected to show as an empty string rather than fail.
        Assert.Equal("", new CardVM(new SubMember { PrimaryCareProvider = new Pcp { MedicalGroup = null! } }, hsa, null!).MedicalGroup);
    }

    [Fact]
    public async Task Contacts_list_each_members_doctor_once_and_rebuild_in_place()
    {
        var service = new MemberService();
        service.SetCurrentMember(new Member { MemberId = "M2" });
        var memberVM = new MemberVM(Answering(File.ReadAllText("member-details.json")), null!, service);
        await memberVM.LoadData();

        var contacts = new ContactsVM(null!, memberVM, null!);
        var doctors = Assert.Single(contacts.PCPContactsList);
        Assert.Equal("Primary Care Providers", doctors.Title);
        // The second member has no doctor, so its entry gets a label saying so and an empty
        // number.
        Assert.Equal(["Ada's Doctor", "Robin has no Doctor"], doctors.ContactList.Select(c => c.Label));
        Assert.Equal(["5550100111", ""], doctors.ContactList.Select(c => c.Value));
        Assert.False(contacts.IsMemberSytanex());

        var lists = (contacts.PCPContactsList, contacts.HealthContactsList, contacts.LanraDorContacts);
        // Resetting twice must keep the same list objects and add nothing, leaving one entry in
        // each section.
        contacts.ResetVM();
        contacts.ResetVM();
        Assert.Same(lists.PCPContactsList, contacts.PCPContactsList);
        Assert.Single(contacts.PCPContactsList);
        Assert.Single(contacts.HealthContactsList);
        Assert.Equal(["CustomerService", "BillingEligibility"], Assert.Single(contacts.LanraDorContacts).ContactList.Select(c => c.Scene));

        // An effective date 30 days ahead is expected to hide the doctor section after the next
        // reset.
        memberVM.GetMember.PlanEffectiveDate = DateTimeOffset.Now.AddDays(30);
        contacts.ResetVM();
        Assert.False(contacts.IsPCPSectionVisible);
    }

    [Fact]
    public async Task Billing_shows_a_credit_as_cr_notes_when_there_are_no_payments_and_reads_amounts_in_any_culture()
    {
        var service = new MemberService();
        service.SetCurrentSubMember(new SubMember { SubscriberId = "S100" });
        var billing = new BillingVM(service, null!, Answering("{\"invoice\":{\"INVOICEID\":\"INV-1\",\"BILLEDAMOUNT\":-12.5},\"balance\":{\"payments\":[],\"balance\":\"$0.00\"}}"), null!);

        await billing.LoadBilling();

        // A negative billed amount of -12.5 is shown as a positive amount with a CR suffix.
        Assert.Equal("$12.50 CR", billing.BilledAmount);
        Assert.True(billing.IsEmpty);
        // Under de-DE, 1125.15 in the JSON must still read as 1125.15, and 1248.6 must still show
        // as "$1,248.60", so neither parsing nor display follows the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        var paid = new BillingVM(service, null!, Answering("{\"invoice\":{\"INVOICEID\":\"INV-2\"},\"balance\":{\"payments\":[{\"amount\":1125.15}]}}"), null!);
        await paid.LoadBilling();
        Assert.Equal(1125.15m, Assert.Single(paid.Payments).Amount);
        billing.Invoice = new Invoice { BilledAmount = 1248.6m };
        Assert.Equal("$1,248.60", billing.BilledAmount);
    }
}
