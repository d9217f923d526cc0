/*
 * Builds the grouped contact lists shown on a contacts screen: the members' primary care
 * providers, fixed health service lines, and fixed plan service entries. The constructor and
 * ResetVM fill the lists the same way, and each list holds at most one Contacts group. The
 * provider group depends on MemberVM's current member, plan start date and member list, so ResetVM
 * must be called again after those change.
 */
using WelsaVan.Core.Models;
using WelsaVan.Core.Services.Api;
using WelsaVan.Core.Services.KeyStore;
using System.Collections.ObjectModel;
using Contacts = WelsaVan.Core.Models.Contacts;
using Contact = WelsaVan.Core.Models.Contact;

namespace WelsaVan.Core.ViewModels;

public class ContactsVM : BaseVM
{
    /// <summary>
    /// Read again on every ResetVM, so member and plan changes show up only after that call.
    /// </summary>
    private readonly MemberVM _memberVM;
    /// <summary>
    /// Readonly and filled in place, so bindings to these collections keep working across resets.
    /// </summary>
    private readonly ObservableCollection<Contacts> _healthContacts = [];
    private readonly ObservableCollection<Contacts> _soltavikContacts = [];
    private readonly ObservableCollection<Contacts> _pcpContacts = [];

    public ContactsVM(IApi api, MemberVM memberVM, IKeyStore keyStore) : base(api, keyStore)
    {
        _memberVM = memberVM;

        // The provider section is only filled once the plan has started and there is at least one
        // member, so IsPCPSectionVisible stays false otherwise.
        if (IsPlanEffective(memberVM.GetMember.PlanEffectiveDate) && _memberVM.Members.Count > 0) _pcpContacts.Add(GetPCPContacts());
        // The health and plan groups are static and always added, whatever the member state.
        _healthContacts.Add(GetHealthContacts());
        _soltavikContacts.Add(GetLanraDorContacts());
    }

    public ObservableCollection<Contacts> PCPContactsList { get => _pcpContacts; }

    public ObservableCollection<Contacts> HealthContactsList { get => _healthContacts; }

    public ObservableCollection<Contacts> LanraDorContacts { get => _soltavikContacts; }

    /// <summary>
    /// True only when the provider group was added; computed on each read and raises no change
    /// notice of its own.
    /// </summary>
    public bool IsPCPSectionVisible => _pcpContacts.Count > 0;


    #region Contact List Methods

    // Builds the required Contacts Method data 
    private Contacts GetPCPContacts()
    {
        // PCP section has different titles, and numbers are based on the current member and that members plan options
        var plural = _memberVM.Members.Count > 1 ? "s" : string.Empty;
        // With one member the title is "Primary Care Provider"; with two or more it becomes
        // "Primary Care Providers".
        string title = $"Primary Care Provider{plural}";

        // One contact per member, in list order; a member without a provider still gets an entry,
        // with empty secondary label and phone value.
        var pcpContactList = _memberVM.Members.Select(member =>
        {
            if (member.PrimaryCareProvider != null)
            {
                return new Contact
                {
                    Label = $"{member.FirstName}'s Doctor",
                    SecondaryLabel = $"{member.PrimaryCareProvider.FirstName} {member.PrimaryCareProvider.LastName}, {member.PrimaryCareProvider.Title}",
                    Value = member.PrimaryCareProvider.Phone
                };
            }
            
            return new Contact
            {
                Label = $"{member.FirstName} has no Doctor",
                SecondaryLabel = string.Empty,
                Value = string.Empty
            };
        }).ToList();
        // The provider contacts carry phone numbers in Value, unlike the static groups, which use
        // Scene.
        return new Contacts { Title = title, ContactList =  pcpContactList};
    }

    public void ResetVM()
    {
        // In case user refreshes/ becomes pending/ logs out - always clear off our lists of contacts
        _pcpContacts.Clear();
        _healthContacts.Clear();
        _soltavikContacts.Clear();

        // Populate the health contacts and plan contacts data
        if (IsPlanEffective(_memberVM.GetMember.PlanEffectiveDate) && _memberVM.Members.Count > 0) _pcpContacts.Add(GetPCPContacts());
        _healthContacts.Add(GetHealthContacts());
        _soltavikContacts.Add(GetLanraDorContacts());
    }

    private static bool IsPlanEffective(DateTimeOffset planEffectiveDate)
    {
        // Inclusive of the current moment, so a plan starting now counts as effective and a future
        // date does not.
        return planEffectiveDate <= DateTimeOffset.Now;
    }

    private static Contacts GetHealthContacts() 
    { return new()
        {
            Title = "Health Contacts",
            ContactList =
                [
                    new Contact
                    {
                        // These entries have no Value, only a Scene string.
                        Label = "Advice Nurse Line",
                        SecondaryLabel = "Available 24 hours a day",
                        Scene = "Nurse",
                    },
                    new Contact
                    {
                        Label = "Behavioral Health Services",
                        SecondaryLabel = "Available 24 hours a day",
                        Scene = "Behavioral"
                    },
                    new Contact
                    {
                        Label = "Assist America: Travel Assistance Services",
                        SecondaryLabel = "Available 24 hours a day",
                        Scene = "TravelAssistance"
                    }
                ]
        };
    }
    
    public bool IsMemberSytanex() 
    {
        // Compares the current plan's group id with one fixed id.
        return _memberVM.GetPlan.GroupId == "107999";
    }

    private static Contacts GetLanraDorContacts() { return new()
        {
            Title = "Sierra Care Partners",
            ContactList =
            [
                new Contact
                {
                    // Static entries identified by Scene, with no phone value.
                    Scene = "CustomerService",
                    Label = "Customer Service",
                },
                new Contact
                {
                    Scene = "BillingEligibility",
                    Label = "Premium Billing & Eligibility"
                }
            ]
        };
    }

    #endregion
}
