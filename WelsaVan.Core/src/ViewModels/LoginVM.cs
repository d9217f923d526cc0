/*
 * Backs a sign-in screen. Password login goes through auth.Login, while biometric login first
 * passes the device prompt and then exchanges a stored refresh token through auth.RefreshToken.
 * Both paths end in HandleOktaResponse. On success that handler saves the email preference, stores
 * the refresh token when biometrics are enabled, gives the access token to the API client, loads
 * plan history into the member service and requires a current member. Failures reach ErrorEvent
 * subscribers after any open popups are closed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using WelsaVan.Core.Constants;
using WelsaVan.Core.Models;
using Plugin.Fingerprint.Abstractions;
using Mopups.Services;
using Sentry;
using WelsaVan.Core.CharMaps;
using WelsaVan.Core.Services.Auth;
using WelsaVan.Core.Services.MemberService;
using WelsaVan.Core.Services.Api;
using WelsaVan.Core.Services.KeyStore;

namespace WelsaVan.Core.ViewModels
{
    public class LoginVM : BaseVM
    {
        private readonly IFingerprint fingerprint;
        private readonly IAuth auth;
        private readonly IMemberService memberService;

        private string _username = string.Empty;
        private string _password = string.Empty;
        private bool _canUseBio = false;
        private bool _useBio = false;
        private bool _saveEmail = false;
        private string _bioTextImage = string.Empty;
        private string _bioText = string.Empty;
        /// <summary>
        /// Starts as a color built from the single value 1.0f. When biometrics are available, the
        /// constructor replaces it with the blue or red color.
        /// </summary>
        private Microsoft.Maui.Graphics.Color _bioImageColor = new Microsoft.Maui.Graphics.Color(1.0f);
        
        private readonly Microsoft.Maui.Graphics.Color _blueColor = Microsoft.Maui.Graphics.Color.FromArgb("#ff2196F3");
        private readonly Microsoft.Maui.Graphics.Color _redColor = Microsoft.Maui.Graphics.Color.FromArgb("#ffdc3545");
        private readonly string _legalText = string.Empty;

        public string LegalText => _legalText;

        public LoginVM(IAuth _auth, IFingerprint _fingerprint, IApi api, IMemberService _memberService, IKeyStore _keyStore) :base (api, _keyStore)
        {
            _legalText = $"@ Copyright Valley Care Plan.\nAll Rights reserved.";
            try
            {
                _legalText += $" Version: {Microsoft.Maui.ApplicationModel.AppInfo.VersionString} ({Microsoft.Maui.ApplicationModel.AppInfo.BuildString})";
            }
            catch { }

            auth = _auth;
            fingerprint = _fingerprint;
            memberService = _memberService;
            // Blocks on the async check. Every biometric setup below, and the CanUseBio binding,
            // depends on this result.
            _canUseBio = fingerprint.IsAvailableAsync(false).Result;
            if (_canUseBio)
            {
                // Goes through the setter, so a saved true also switches BioText and BioImageColor
                // to the disable state.
                UseBio = KeyStore.GetPreference<bool>("useBio", false);

                var type = fingerprint.GetAuthenticationTypeAsync().Result;
                // Any other authentication type leaves BioTextImage empty.
                if (type == AuthenticationType.Face) BioTextImage = MaterialIconsMap.Face;
                else if (type == AuthenticationType.Fingerprint) BioTextImage = MaterialIconsMap.Fingerprint;

                // Needed because the setter ignores an unchanged value. A saved false leaves
                // _useBio false, the setter does nothing, and this else branch is the only place
                // the enable text and blue color get set.
                if (_useBio)
                {
                    BioText = "Disable Fingerprint/FaceID";
                    BioImageColor = _redColor;
                }
                else
                {
                    BioText = "Enable Fingerprint/FaceID";
                    BioImageColor = _blueColor;
                }
            }
            // The username is prefilled only when the user chose to keep the email at a previous
            // successful login.
            _saveEmail = KeyStore.GetPreference<bool>("DisplayEmail", false);
            if (_saveEmail) UserName = KeyStore.GetPreference<string>("email", string.Empty);
        }

        /// <summary>
        /// Views subscribe through ErrorEvent to show an alert with a title, a message and a button
        /// label.
        /// </summary>
        public delegate void DisplayErrorEvent(string title, string message, string button);
        public event DisplayErrorEvent ErrorEvent;

        public string UserName
        {
            get { return _username; }
            set { _username = value; OnPropertyChanged(nameof(UserName)); }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; OnPropertyChanged(nameof(Password)); }
        }

        public bool SaveEmail
        {
            get { return _saveEmail; }
            set { _saveEmail = value; OnPropertyChanged(nameof(SaveEmail)); }
        }

        public bool CanUseBio
        {
            get { return _canUseBio; }
            set { _canUseBio = value; OnPropertyChanged(nameof(CanUseBio)); }
        }

        public bool UseBio
        {
            get { return _useBio; }
            set
            {
                // The equality guard means assigning the current value changes no text or color
                // and raises no notification.
                if (_useBio != value)
                {
                    _useBio = value;
                    if (_useBio)
                    {
                        BioText = "Disable Fingerprint/FaceID";
                        BioImageColor = _redColor;
                    }
                    else
                    {
                        BioText = "Enable Fingerprint/FaceID";
                        BioImageColor = _blueColor;
                    }
                    OnPropertyChanged(nameof(UseBio));
                }
            }
        }
        public string BioTextImage
        {
            get { return _bioTextImage; }
            set
            {
                _bioTextImage = value;
                OnPropertyChanged(nameof(BioTextImage));
            }
        }

        public string BioText
        {
            get { return _bioText; }
            // Only code in this assembly can set the text; the UseBio setter and the constructor
            // keep it matched to the biometric state.
            internal set
            {
                _bioText = value;
                OnPropertyChanged(nameof(BioText));
            }
        }

        public Microsoft.Maui.Graphics.Color BioImageColor
        {
            get { return _bioImageColor; }
            internal set
            {
                _bioImageColor = value;
                OnPropertyChanged(nameof(BioImageColor));
            }
        }

        /// <summary>
        /// Blocks until the platform reports which biometric type the device has.
        /// </summary>
        public AuthenticationType GetBioType() => fingerprint.GetAuthenticationTypeAsync().Result;


        /// <summary>
        /// Runs only the device biometric prompt, with no token exchange. Any exception is sent to
        /// Sentry and counts as failure.
        /// </summary>
        public async Task<bool> CheckFingerprint()
        {
            try
            {
                AuthenticationRequestConfiguration conf = new AuthenticationRequestConfiguration("Sign In", "Sign in as "+_username);
                var res = await fingerprint.AuthenticateAsync(conf);
                return res.Authenticated;
            }
            catch (Exception ex)
            {
                SentrySdk.CaptureException(ex);
                return false;
            }
        }

        /// <summary>
        /// Checks only that both fields are non-empty, with no format rules. For example, "a" and
        /// "b" pass.
        /// </summary>
        public bool IsValid()
        {
            if (string.IsNullOrEmpty(_username) || string.IsNullOrEmpty(_password)) return false;
            return true;
        }

        public virtual async Task<bool> Login()
        {
            // Uses the current field values, so the view must bind UserName and Password before
            // calling this.
            var response = await auth.Login(_username, _password);
            return await HandleOktaResponse(response);
        }

        public async Task<bool> LoginWithBio()
        {
            var token = KeyStore.GetPreference<string>("credentials", string.Empty);
            // With no stored refresh token, this falls back to password login using whatever is in
            // the fields.
            if (string.IsNullOrEmpty(token)) return await Login();
            try
            {
                AuthenticationRequestConfiguration conf = new AuthenticationRequestConfiguration("Sign In", "Sign in as " + _username);
                var res = await fingerprint.AuthenticateAsync(conf);
                // A cancelled or failed prompt returns false without showing an error.
                if (!res.Authenticated) return false;

                // The stored refresh token is exchanged for new tokens, so no password is needed
                // on this path.
                var response = await auth.RefreshToken(token);
                return await HandleOktaResponse(response);
            }
            catch (Exception ex)
            {
                SentrySdk.CaptureException(ex);
                return false;
            }            
        }

        /// <summary>
        /// Success is signalled by an empty Error. The method returns true only when a current
        /// member exists after plan history is loaded.
        /// </summary>
        private async Task<bool> HandleOktaResponse(OktaTokenResponse response)
        {
            if (string.IsNullOrEmpty(response.Error))
            {
                // The email is always saved, but DisplayEmail decides whether the next constructor
                // reads it back.
                KeyStore.SetPreference<bool>("DisplayEmail", _saveEmail);
                KeyStore.SetPreference<string>("email", _username);
                if (!_saveEmail) UserName = string.Empty;
                Password = string.Empty;

                // The token is stored only while biometrics are enabled. That makes a later
                // LoginWithBio possible.
                if (_useBio) KeyStore.SetPreference<string>("credentials", response.RefreshToken);

                // The token is set before the request, so the plan history call carries the new
                // access token.
                Api.SetAuthToken(response.AccessToken);
                PlanHistory members = await Api.GetAsync<PlanHistory>(UrlConstants.MemberPlanHistory);
                memberService.SetPlanHistory(members);


                if (memberService.GetCurrentMember() != null) return true;
                await DisplayError("You do not have an active Valley Care Plan plan according to our records.\n\nIf you believe you’ve received this message in error, then please contact Valley Care Plan member services toll-free at:\n\n(555) 010-0199", "Error");
                return false;
            }

            // An exact match on the server's description turns an expired session into a timeout
            // notice instead of the raw message.
            if (response.ErrorDescription == "The refresh token is invalid or expired.")
            {
                await DisplayError("Your session has timed out. Please log in again to continue.", "For your security");
                return false;
            }
            await DisplayError(response.ErrorDescription, "Error");
            return false;
        }

        private async Task DisplayError(string message, string title = "Error")
        {
            try
            {
                // Open popups are closed first so the alert raised through ErrorEvent is not
                // hidden behind them.
                if (MopupService.Instance.PopupStack.Any()) await MopupService.Instance.PopAllAsync(true);

                ErrorEvent?.Invoke(title, message, "OK");
            }
            catch
            {
                Console.WriteLine("Not Supporterd by Platform");
            }
        }
    }
}
