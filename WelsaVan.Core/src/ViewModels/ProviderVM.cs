/*
 * Derives the provider page's display text from one Pcp, read once at construction. A member
 * without a provider gets a new Pcp in its place. Names, initials and the address are assembled
 * from parts, and the address also feeds the maps query.
 */
using WelsaVan.Core.Constants;
using WelsaVan.Core.Models;

namespace WelsaVan.Core.ViewModels;

/// <summary>
/// The provider page: the member's primary care provider, read from the member's Pcp.
/// </summary>
public class ProviderVM(SubMember member)
{
    private readonly Pcp _pcp = member.PrimaryCareProvider ?? new Pcp();

    public string ProviderNameAndTitle => string.IsNullOrEmpty(_pcp.Title)
        ? $"{_pcp.FirstName} {_pcp.LastName}"
        : $"{_pcp.FirstName} {_pcp.LastName}, {_pcp.Title}";
    /// <summary>
    /// FirstOrDefault on an empty name gives '\0', which Trim('\0') strips from the ends; e.g. ""
    /// and "Lee" give "L".
    /// </summary>
    public string ProviderInitials => $"{_pcp.FirstName.FirstOrDefault()}{_pcp.LastName.FirstOrDefault()}".Trim('\0');
    public string ProviderId => _pcp.Id;
    public string ProviderGender => _pcp.Gender;
    public string ProviderPhoneNumber => _pcp.Phone;
    /// <summary>
    /// Trims stray spaces and turns a null medical group into an empty string.
    /// </summary>
    public string PlanMedicalGroup => _pcp.MedicalGroup?.Trim() ?? string.Empty;
    public string PlanEffectiveDate => _pcp.EffectiveDate.ToString("MM/dd/yyyy");

    public List<string> ProviderLanguages => _pcp.Languages;
    public bool IsProviderLanguagesVisible => _pcp.Languages.Count > 0;
    public List<string> ProviderCertifications => _pcp.Certifications;
    public bool IsProviderCertificationsVisible => _pcp.Certifications.Count > 0;
    public List<string> ProviderHospitals => _pcp.Hospitals;
    public bool IsProviderHospitalsVisible => _pcp.Hospitals.Count > 0;

    /// <summary>
    /// Blank lines are dropped, e.g. an empty Address2 gives two lines. The city line always
    /// contains a comma, so it stays even when city, state and zip are all empty.
    /// </summary>
    public string ProviderAddress => string.Join(Environment.NewLine,
        new[] { _pcp.Address1, _pcp.Address2, $"{_pcp.City}, {_pcp.State} {_pcp.Zip}" }.Where(line => !string.IsNullOrWhiteSpace(line)));

    /// <summary>
    /// GetNavigationAddress splits on '\n' and trims each entry, so a "\r\n" newline still yields
    /// clean lines.
    /// </summary>
    public string ProviderMapNavigationAddress => UtilityFunctions.GetNavigationAddress(ProviderAddress);
}
