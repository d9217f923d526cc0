using WelsaVan.Core.Constants;
using WelsaVan.Core.Models;
using WelsaVan.Core.Services.Api;
using WelsaVan.Core.Services.KeyStore;
using WelsaVan.Core.Services.MemberService;

namespace WelsaVan.Core.ViewModels;

/// <summary>
/// The member home: the selected plan (a Member from the plan history), the people on it, and the
/// one of them being shown. LoadData fetches the plan's details; ChangeMember shows someone else.
/// </summary>
public class MemberVM : BaseVM
{
    static readonly string[] shownProperties =
    [
        nameof(Members), nameof(GetMember), nameof(GetPlan), nameof(GetMembers), nameof(HasMultiplePlans),
        nameof(IsFamilyPlan), nameof(MemberId), nameof(MemberName), nameof(MemberInitial), nameof(BadgeLabel),
        nameof(DoctorName), nameof(DoctorPhoneNumber), nameof(HasPCP), nameof(PlanEligibility), nameof(PlanName),
        nameof(PlanType), nameof(Copays), nameof(ShowDeductible), nameof(IsBillingAvailable)
    ];

    private readonly IMemberService _memberService;
    private List<SubMember> _members = [];
    private SubMember _member = new();
    private Plan _plan = new();
    private List<Copays> _copays = [];

    public MemberVM(IApi api, IKeyStore keyStore, IMemberService memberService) : base(api, keyStore)
    {
        _memberService = memberService;
    }

    /// <summary>
    /// Loads the selected plan's members and plan, and shows the member the plan belongs to.
    /// </summary>
    public async Task LoadData()
    {
        var selected = _memberService.GetCurrentMember();
        if (selected is null) return;

        var details = await Api.GetAsync<MemberDetails>(string.Format(UrlConstants.MemberDetails, selected.MemberId));
        _members = details.Members ?? [];
        _plan = details.Plan ?? new Plan();
        _copays = _plan.Copays.Select(copay =>
        {
            copay.ApplyDeductible = copay.Location.Replace(" ", string.Empty).ToLowerInvariant() switch
            {
                "emergencyroom" => _plan.ApplyDeductible.EmergencyRoom,
                "officevisit" => _plan.ApplyDeductible.OfficeVisit,
                "urgentcare" => _plan.ApplyDeductible.UrgentCare,
                _ => false
            };
            return copay;
        }).ToList();
        ShowMember(_members.FirstOrDefault(m => m.Id == selected.MemberId) ?? new SubMember());
    }

    /// <summary>
    /// Selects the plan that the next LoadData loads.
    /// </summary>
    public void SetCurrentMember(Member member) => _memberService.SetCurrentMember(member);

    /// <summary>
    /// Shows another member of the plan; null clears the page so that the next appearance reloads.
    /// </summary>
    public void ChangeMember(SubMember? member)
    {
        if (member is null)
        {
            _members = [];
            _plan = new Plan();
            _copays = [];
        }
        ShowMember(member ?? new SubMember());
    }

    private void ShowMember(SubMember member)
    {
        _member = member;
        _memberService.SetCurrentSubMember(member);
        foreach (var name in shownProperties) OnPropertyChanged(name);
    }

    public string GetPlanPdf() => _plan.PlanPdf;

    public List<SubMember> Members => _members;
    public SubMember GetMember => _member;
    public Plan GetPlan => _plan;

    /// <summary>
    /// The valid plans, for the plan-year list.
    /// </summary>
    public List<Member> GetMembers => _memberService.ValidMembers();
    public bool HasMultiplePlans => GetMembers.Count > 1;
    public bool IsFamilyPlan => _members.Count > 1;

    public string MemberId => _member.Id;
    public string MemberName => $"{_member.FirstName} {_member.LastName}".Trim();
    public string MemberInitial => _member.FirstName.Length > 0 ? _member.FirstName[..1].ToUpperInvariant() : string.Empty;
    public string BadgeLabel => _member.IsSubscriber ? "Plan Subscriber" : "Plan Member";

    public bool HasPCP => _member.PrimaryCareProvider != null && !string.IsNullOrEmpty(_member.PrimaryCareProvider.Id);
    public string DoctorName => HasPCP ? $"{_member.PrimaryCareProvider!.FirstName} {_member.PrimaryCareProvider.LastName}" : "None";
    public string DoctorPhoneNumber => _member.PrimaryCareProvider?.Phone ?? string.Empty;

    public string PlanEligibility
    {
        get
        {
            var selected = _memberService.GetCurrentMember();
            if (selected is null) return string.Empty;
            if (selected.EffectiveDate > DateTimeOffset.Now) return $"Starts {selected.EffectiveDate:MM/dd/yyyy}";
            return selected.IsActive ? "Active" : "Inactive";
        }
    }

    public string PlanName => _plan.Name;
    public string PlanType => _plan.Type == "HSA" ? "High Deductible Health Plan" : _plan.Type;
    public List<Copays> Copays => _copays;
    public bool ShowDeductible => _copays.Any(c => c.ApplyDeductible);

    /// <summary>
    /// Billing belongs to the subscriber of the selected plan.
    /// </summary>
    public bool IsBillingAvailable => _memberService.GetCurrentMember()?.IsSubscriber ?? false;
}
