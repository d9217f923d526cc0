/*
 * Presents one member's card. The constructor takes a sub-member and a plan, then derives the
 * group-code label and the name font size. The read-only properties format plan limits, plan type,
 * provider details and logo choice from those two objects. Only setters raise PropertyChanged.
 * Every computed property dereferences the member or the plan, so a null one throws. E-mail and
 * fax requests are posted through the injected API.
 */
using WelsaVan.Core.Constants;
using WelsaVan.Core.Models;
using WelsaVan.Core.Services.Api;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace WelsaVan.Core.ViewModels
{
    public class CardVM : INotifyPropertyChanged
    {
        private readonly IApi Api;
        private SubMember? _subMember;
        private Plan? _plan;
        private string _groupCode = string.Empty;
        /// <summary>
        /// These are the defaults: 30 for the name and 24 for the group code. The constructor and
        /// the GroupCode setter may lower them.
        /// </summary>
        private int _fontSize = 30;
        private int _groupCodeSize = 24;

        [ExcludeFromCodeCoverage]
        public Plan? Plan
        {
            get => _plan;
            set
            {
                _plan = value;
                OnPropertyChanged(nameof(Plan));
            }
        }

        [ExcludeFromCodeCoverage]
        public SubMember? Member
        {
            get => _subMember;
            set
            {
                _subMember = value;
                OnPropertyChanged(nameof(Member));
            }
        }

        [ExcludeFromCodeCoverage]
        public int GroupCodeSize
        {
            get => _groupCodeSize; set
            {
                _groupCodeSize = value;
                OnPropertyChanged(nameof(GroupCodeSize));
            }
        }

        [ExcludeFromCodeCoverage]
        public string GroupCode
        {
            get => _groupCode; set
            {
                _groupCode = value;
                // A code longer than one character drops the size to 20, while a one-character
                // code keeps the current size. For example, "Prime" gives 20 and "B" leaves 24.
                if (_groupCode.Length > 1)
                {
                    GroupCodeSize = 20;
                }

                OnPropertyChanged(nameof(GroupCode));
            }
        }

        [ExcludeFromCodeCoverage]
        public string MedicalGroup
        {
            get
            {
                // The result is empty when there is no provider or the group is null. Otherwise it
                // is the group with surrounding whitespace removed.
                if (Member.PrimaryCareProvider == null)
                {
                    return "";
                }
                else
                {
                    return Member.PrimaryCareProvider.MedicalGroup?.Trim() ?? "";
                }
            }
        }

        [ExcludeFromCodeCoverage]
        public int NameFontSize
        {
            get => _fontSize; set
            {
                _fontSize = value;
                OnPropertyChanged(nameof(NameFontSize));
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        [ExcludeFromCodeCoverage]
        public string DeductibleText
        {
            get
            {
                // Family plans use SingleFamily and other plans use Single. "C0" gives whole
                // currency in the current culture, so 1500 becomes "$1,500" under en-US. Zero or a
                // negative value shows "N/A".
                var result = Plan.FamilyIndicator ? Plan.ProductLimits.Deductible.SingleFamily : Plan.ProductLimits.Deductible.Single;
                return result > 0 ? result.ToString("C0") : "N/A";
            }
        }

        [ExcludeFromCodeCoverage]
        public string OOPText
        {
            get
            {
                // This uses the same selection and formatting as DeductibleText, applied to
                // out-of-pocket limits.
                var result = Plan.FamilyIndicator ? Plan.ProductLimits.OutOfPocket.SingleFamily : Plan.ProductLimits.OutOfPocket.Single;
                return result > 0 ? result.ToString("C0") : "N/A";
            }
        }

        public string PlanType
        {
            get
            {
                // Only the exact, case-sensitive "HSA" gets the long label.
                if (_plan.Type == "HSA")
                {
                    return "High Deductible Health Plan";
                }
                else
                {
                    return _plan.Type;
                }
            }
        }

        /// <summary>
        /// Indicates whether a primary care provider (PCP) is associated with the current subscriber.
        /// </summary>
        public bool IsPCP => _subMember.PrimaryCareProvider != null && !string.IsNullOrEmpty(_subMember.PrimaryCareProvider.Id);

        /// <summary>
        /// Indicates whether the RX (Rx) section should be displayed for this member.
        /// </summary>
        public bool ShowRx => _plan.GroupId != "107999";

        /// <summary>
        /// Get an extra image name (if the provider or plan has a special designation).
        /// </summary>
        public string ExtraLogo
        {
            get
            {
                // The provider test runs first, so it wins when both tests match. The group test
                // is a case-insensitive substring match. An empty string means no extra logo.
                if (_subMember.PrimaryCareProvider != null &&
                    !string.IsNullOrEmpty(_subMember.PrimaryCareProvider.MedicalGroup)
                    && _subMember.PrimaryCareProvider.MedicalGroup.ToLower().Contains("canopy"))
                {
                    return "canopy_logo.png";
                }
                else if (_plan.GroupId == "X30000")
                {
                    return "covered_california_logo.png";
                }

                return string.Empty;
            }
        }

        public CardVM(SubMember member, Plan plan, IApi api)
        {
            Api = api;

            _subMember = member;
            _plan = plan;

            // Network is trimmed and upper-cased before matching, so " e " becomes "Prime".
            // Assigning through the property also applies the size rule.
            GroupCode = plan.Network.Trim().ToUpper() switch
            {
                "E" => "Prime",
                _ => plan.Network.Trim().ToUpper()
            };

            // The length counts the joining space, so 7-letter first and last names give 15 and
            // switch the font to 22.
            if ((_subMember.FirstName + " " + _subMember.LastName).Length >= 15)
            {
                NameFontSize = 22;
            }
        }

        [ExcludeFromCodeCoverage]
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public async Task<bool> SendEmail(string memberId, string email)
        {
            // This returns the API's result for an anonymous object with MemberId and Email
            // fields.
            return await Api.PostAsync(UrlConstants.EmailCard, new { MemberId = memberId, Email = email });
        }

        public async Task<bool> SendFax(string memberId, string fax)
        {
            // This mirrors SendEmail but posts a Fax field to the fax endpoint.
            return await Api.PostAsync(UrlConstants.FaxCard, new { MemberId = memberId, Fax = fax });
        }

        public string GetMemberEmail()
        {
            return Api.GetEmailFromToken();
        }
    }
}
