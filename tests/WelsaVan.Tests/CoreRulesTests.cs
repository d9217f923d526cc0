/*
 * Checks, each on its own and without PhoneSession, the pieces the walking tests depend on. These
 * are the Validators password and e-mail rules, the strength colours ForgotPasswordVM raises as
 * the password changes, PhoneNumberConverter, TokenDecode, MemberService plan choice, the Y/N JSON
 * flags on ApplyDeductible, and MemberVM after LoadData. The member-home test gives MemberVM an
 * Api whose HttpClient uses AnswerHandler, which returns the same file for every request. What the
 * view model shows therefore comes from that file and from the plan history set on the service.
 */
using System.Net;
using System.Text;
using Newtonsoft.Json;
using WelsaVan.Core.Constants;
using WelsaVan.Core.Converters;
using WelsaVan.Core.Helpers;
using WelsaVan.Core.Models;
using WelsaVan.Core.Services.Api;
using WelsaVan.Core.Services.Auth;
using WelsaVan.Core.Services.MemberService;
using WelsaVan.Core.ViewModels;

namespace WelsaVan.Tests;

/// <summary>
/// The rules the jobs rest on, each checked on its own: password and e-mail checks, the phone
/// format, token claims, the plan choice, Y/N flags and the member home's derived values.
/// </summary>
public class CoreRulesTests
{
    [Fact]
    public void Password_rules_each_need_their_own_kind_of_character()
    {
        // Seven characters fail the length rule and eight pass. Each later call gets a string that
        // lacks only the kind of character its rule needs.
        Assert.False(Validators.IsPasswordLongEnough("Ab1!xyz"));
        Assert.True(Validators.IsPasswordLongEnough("Ab1!xyzw"));
        Assert.False(Validators.DoesPasswordHaveNumber("Abc!defg"));
        Assert.False(Validators.DoesPasswordHaveSpecial("Abc1defg"));
        Assert.False(Validators.DoesPasswordHaveCapitalAndLower("abc1!def"));
        Assert.False(Validators.DoesPasswordHaveCapitalAndLower("ABC1!DEF"));
        // All lowercase fails the whole check despite its length, digit and symbol; null returns
        // false.
        Assert.False(Validators.IsPasswordValid("abc1!defg"));
        Assert.True(Validators.IsPasswordValid("Abc1!defg"));
        Assert.False(Validators.IsPasswordValid(null));
    }

    [Fact]
    public void Email_needs_one_at_sign_and_a_dot_after_it()
    {
        // A dot is needed after the at sign, and a space fails the address.
        Assert.True(Validators.IsEmailValid("pat@plan.example"));
        Assert.False(Validators.IsEmailValid("pat@plan"));
        Assert.False(Validators.IsEmailValid("pat plan@plan.example"));
        Assert.False(Validators.IsEmailValid(""));
    }

    [Fact]
    public void Strength_marks_turn_green_as_the_password_meets_each_rule()
    {
        var vm = new ForgotPasswordVM(new Auth(new HttpClient()), new Api(new SingletonHttpClient(new HttpClient())), null!);
        var raised = new List<string>();
        // Records every property-change name so the test can check that the colour properties are
        // announced.
        vm.PropertyChanged += (_, e) => raised.Add(e.PropertyName!);

        // Eight lowercase letters meet only the length rule, which gives one green and one gray
        // colour to compare the later values against.
        vm.Password = "abcdefgh";
        var green = vm.EightCharsColor;
        var gray = vm.CapitalCharsColor;
        Assert.NotEqual(green, gray);
        Assert.Equal(gray, vm.NumberCharsColor);
        Assert.Equal(gray, vm.SpecialCharsColor);
        Assert.Contains(nameof(vm.SpecialCharsColor), raised);

        vm.Password = "Abcdefg1!";
        Assert.Equal(green, vm.CapitalCharsColor);
        Assert.Equal(green, vm.NumberCharsColor);
        Assert.Equal(green, vm.SpecialCharsColor);
        // Dropping to five characters turns the length mark gray again, even though the other
        // rules still hold.
        vm.Password = "Abc1!";
        Assert.Equal(gray, vm.EightCharsColor);
    }

    [Fact]
    public void Phone_numbers_of_ten_digits_or_one_and_ten_are_formatted_and_other_text_is_not()
    {
        var converter = new PhoneNumberConverter();
        object? Show(string text) => converter.Convert(text, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture);

        // Ten digits, and eleven digits starting with 1, are formatted the same way. Eleven digits
        // starting with any other digit, text that is already formatted, and empty text come back
        // unchanged.
        Assert.Equal("(555) 010-0199", Show("5550100199"));
        Assert.Equal("(555) 010-0199", Show("15550100199"));
        Assert.Equal("25550100199", Show("25550100199"));
        Assert.Equal("(555) 010-0199", Show("(555) 010-0199"));
        Assert.Equal("", Show(""));
    }

    [Fact]
    public void Token_claims_are_read_from_the_payload_and_empty_when_it_does_not_decode()
    {
        // Builds one base64url token part: standard Base64 with the padding removed and + and /
        // replaced by - and _.
        string Part(string json) => Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        // An unsigned token made of a header, a payload carrying sub and email, and an empty
        // signature after the last dot.
        var token = $"{Part("{\"alg\":\"none\"}")}.{Part("{\"sub\":\"pat@plan.example\",\"email\":\"pat.o@plan.example\"}")}.";

        Assert.Equal("pat@plan.example", TokenDecode.Decode(token));
        Assert.Equal("pat.o@plan.example", TokenDecode.DecodeEmail(token));
        // Text that does not decode gives an empty string.
        Assert.Equal(string.Empty, TokenDecode.Decode("not-a-token"));
        Assert.Equal(string.Empty, TokenDecode.DecodeEmail(""));
    }

    [Fact]
    public void Plan_choice_takes_active_then_future_plans_and_prefers_the_subscriber()
    {
        var past = new Member { MemberId = "past", IsActive = false, EffectiveDate = DateTimeOffset.Now.AddYears(-2) };
        var dependent = new Member { MemberId = "dependent", IsActive = true, EffectiveDate = DateTimeOffset.Now.AddMonths(-3) };
        var subscriber = new Member { MemberId = "subscriber", IsActive = true, IsSubscriber = true, EffectiveDate = DateTimeOffset.Now.AddMonths(-3) };
        var future = new Member { MemberId = "future", IsActive = false, EffectiveDate = DateTimeOffset.Now.AddMonths(2) };
        var service = new MemberService();

        service.SetPlanHistory(new PlanHistory { PlanHistories = [past, dependent, subscriber, future] });
        // Active plans are kept, and so are inactive plans whose start is still ahead. The past
        // inactive plan is dropped and the input order is kept.
        Assert.Equal(["dependent", "subscriber", "future"], service.ValidMembers().Select(m => m.MemberId));
        // The subscriber is chosen among the active plans even though the dependent comes first.
        Assert.Same(subscriber, service.GetCurrentMember());

        service.SetPlanHistory(new PlanHistory { PlanHistories = [past, future] });
        // With no active plan the future plan is taken. With only a past plan nothing is chosen,
        // and a null history gives an empty list.
        Assert.Same(future, service.GetCurrentMember());

        service.SetPlanHistory(new PlanHistory { PlanHistories = [past] });
        Assert.Null(service.GetCurrentMember());

        service.SetPlanHistory(null);
        Assert.Empty(service.ValidMembers());
    }

    [Fact]
    public void Yes_no_flags_read_only_y_as_true_and_write_y_or_n()
    {
        // Wraps a raw JSON value as officeVisit so each kind of token can be read.
        ApplyDeductible Read(string value) => JsonConvert.DeserializeObject<ApplyDeductible>($"{{\"officeVisit\":{value}}}")!;

        // Only Y counts as true, and it is accepted in lowercase with spaces around it. N, null
        // and a number all read as false.
        Assert.True(Read("\" y \"").OfficeVisit);
        Assert.False(Read("\"N\"").OfficeVisit);
        Assert.False(Read("null").OfficeVisit);
        Assert.False(Read("1").OfficeVisit);
        // Writing gives Y for true and N for flags left at their default of false.
        Assert.Contains("\"emergencyRoom\":\"Y\"", JsonConvert.SerializeObject(new ApplyDeductible { EmergencyRoom = true }));
        Assert.Contains("\"urgentCare\":\"N\"", JsonConvert.SerializeObject(new ApplyDeductible()));
    }

    [Fact]
    public async Task Member_home_after_loading_shows_the_plan_member_with_copays_after_deductible()
    {
        var service = new MemberService();
        // Two entries share the ID M2: an active subscriber plan that started a month ago, and one
        // that starts in three months.
        service.SetPlanHistory(new PlanHistory { PlanHistories = [
            new Member { MemberId = "M2", IsActive = true, IsSubscriber = true, EffectiveDate = DateTimeOffset.Now.AddMonths(-1) },
            new Member { MemberId = "M2", EffectiveDate = DateTimeOffset.Now.AddMonths(3) }] });
        // member-details.json is read from the test's working folder.
        var http = new HttpClient(new AnswerHandler(File.ReadAllText("member-details.json")));
        var vm = new MemberVM(new Api(new SingletonHttpClient(http)), null!, service);

        await vm.LoadData();

        // After LoadData the view model shows the current subscriber plan, and the initial is the
        // first letter of the member name.
        Assert.Equal("M2", vm.MemberId);
        Assert.Same(vm.GetMember, service.GetCurrentSubMember());
        Assert.Equal("Robin Quill", vm.MemberName);
        Assert.Equal("R", vm.MemberInitial);
        Assert.Equal("Plan Subscriber", vm.BadgeLabel);
        Assert.False(vm.HasPCP);
        Assert.Equal("None", vm.DoctorName);
        Assert.True(vm.IsFamilyPlan);
        Assert.True(vm.HasMultiplePlans);
        Assert.True(vm.IsBillingAvailable);
        Assert.Equal("Active", vm.PlanEligibility);
        Assert.Equal("High Deductible Health Plan", vm.PlanType);
        Assert.Equal([false, true, true, false], vm.Copays.Select(c => c.ApplyDeductible));
        Assert.True(vm.ShowDeductible);

        // Choosing the future plan makes the eligibility text a start date and hides billing.
        vm.SetCurrentMember(service.ValidMembers()[1]);
        Assert.StartsWith("Starts ", vm.PlanEligibility);
        Assert.False(vm.IsBillingAvailable);

        // Choosing the first family member brings in their doctor. Null clears the member ID and
        // the family flag.
        vm.ChangeMember(vm.Members[0]);
        Assert.True(vm.HasPCP);
        Assert.Equal("Ada Wren", vm.DoctorName);
        Assert.Equal("5550100111", vm.DoctorPhoneNumber);
        vm.ChangeMember(null);
        Assert.Equal(string.Empty, vm.MemberId);
        Assert.False(vm.IsFamilyPlan);
    }

    /// <summary>The service answering every request with the given JSON.</summary>
    internal sealed class AnswerHandler(string json) : HttpMessageHandler
    {
        /// <summary>
        /// A new response is built for each call, so repeated requests each get unread content.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(json) });
    }
}
