using System;
using System.Threading.Tasks;
using WelsaVan.Core.Models;

namespace WelsaVan.Core.Services.Auth
{
    /// <summary>
    /// Sign-in, token refresh, password reset and sign-up calls to the backend, all made before the
    /// user holds a token of their own.
    /// </summary>
    public interface IAuth
    {
        /// <summary>
        /// Login a user with the given credentials
        /// </summary>
        /// <param name="username"> Okta username</param>
        /// <param name="password"> Okta password </param>
        /// <returns> OktaTokenResponse </returns>
        /// <exception cref="Exceptions.GenericException"></exception>
        /// <exception cref="Exceptions.BadRequestException"></exception>
        /// <exception cref="Exceptions.NotFoundException"></exception>
        Task<OktaTokenResponse> Login(string username, string password);


        /// <summary>
        /// Refreshes the token if its expired
        /// </summary>
        /// <param name="refreshToken">The current refresh token</param>
        /// <returns> OktaTokenResponse </returns>
        /// <exception cref="Exceptions.GenericException"></exception>
        /// <exception cref="Exceptions.BadRequestException"></exception>
        /// <exception cref="Exceptions.NotFoundException"></exception>
        Task<OktaTokenResponse> RefreshToken(string refreshToken);

        /// <summary>
        /// Resets the password with the given reset code
        /// </summary>
        /// <param name="email"> The email of the account </param>
        /// <param name="code"> The reset code </param>
        /// <param name="newPass"> The new password </param>
        /// <returns> True if the password was reset else false </returns>
        /// <exception cref="Exceptions.GenericException"></exception>
        /// <exception cref="Exceptions.BadRequestException"></exception>
        /// <exception cref="Exceptions.NotFoundException"></exception>
        Task<bool> ResetPassword(string email, string code, string newPass);

        /// <summary>
        /// Sends a password reset code to the given email
        /// </summary>
        /// <param name="email"> The email to send the code to </param>
        /// <returns> True if the code was sent </returns>
        /// <exception cref="Exceptions.GenericException"></exception>
        /// <exception cref="Exceptions.BadRequestException"></exception>
        /// <exception cref="Exceptions.NotFoundException"></exception>
        Task<bool> ResetPasswordCode(string email);


        /// <summary>
        /// Checks if an account has an account still pending
        /// </summary>
        /// <param name="lastName"> The users last name </param>
        /// <param name="zipCode"> The users zip code </param>
        /// <param name="birthday"> The users date of birth </param>
        /// <param name="memberId"> The users member id </param>
        /// <param name="ssn"> The users last four of SSN </param>
        /// <returns> A pending account object </returns>
        /// <exception cref="Exceptions.GenericException"></exception>
        /// <exception cref="Exceptions.BadRequestException"></exception>
        /// <exception cref="Exceptions.NotFoundException"></exception>
        Task<PendingAccount> AccountPending(string lastName, string zipCode, DateTime birthday, string memberId, string ssn);


        /// <summary>
        /// Sends an email verification code to the given email
        /// </summary>
        /// <param name="email"> The email to send the code to </param>
        /// <param name="userId"> The userId of the user </param>
        /// <param name="createUserToken"> The token need to create an account </param>
        /// <returns> True if the code was sent </returns>
        /// <exception cref="Exceptions.GenericException"></exception>
        /// <exception cref="Exceptions.BadRequestException"></exception>
        /// <exception cref="Exceptions.NotFoundException"></exception>
        Task<bool> EmailVerificationCode(string email, string userId, string createUserToken);


        /// <summary>
        /// Used to validate the email verification code
        /// </summary>
        /// <param name="code"> The code </param>
        /// <param name="userId"> The userId of the user </param>
        /// <param name="createUserToken"> The token need to create an account </param>
        /// <returns> True if the code is valid else false </returns>
        /// <exception cref="Exceptions.GenericException"></exception>
        /// <exception cref="Exceptions.BadRequestException"></exception>
        /// <exception cref="Exceptions.NotFoundException"></exception>
        Task<bool> ValidateEmailCode(string code, string userId, string createUserToken);


        /// <summary>
        /// Finished the account creation process
        /// </summary>
        /// <param name="password"> The desired password </param>
        /// <param name="userId"> the userId of the user </param>
        /// <param name="email"> The desired email </param>
        /// <returns> True if the account was created else false </returns>
        /// <exception cref="Exceptions.GenericException"></exception>
        /// <exception cref="Exceptions.BadRequestException"></exception>
        /// <exception cref="Exceptions.NotFoundException"></exception>
        Task<bool> CreateAccount(string password, string userId, string email, string createUserToken);
    }
}
