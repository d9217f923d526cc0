using System.Threading.Tasks;
using WelsaVan.Core.Models;

namespace WelsaVan.Core.Services.Api
{
    /// <summary>
    /// Backend calls send the token set through SetAuthToken, so set it after sign-in or refresh
    /// and before any authorized call.
    /// </summary>
    public interface IApi
    {
        Task<T> GetAsync<T>(string url);

        /// <summary>
        /// Parses the response body as T; the other overload only reports success or failure.
        /// </summary>
        Task<T> PostAsync<T>(string url, object data);

        Task<bool> PostAsync(string url, object data);

        /// <summary>
        /// Replaces the stored token; HasToken and GetEmailFromToken read whatever was set here
        /// last.
        /// </summary>
        void SetAuthToken(string token);

        /// <summary>
        /// Change the password for the current user
        /// </summary>
        /// <param name="oldPass"> The current password </param>
        /// <param name="newPass"> The new password </param>
        /// <returns> PendingAccount </returns> 
        /// <exception cref="Exceptions.GenericException"></exception>
        /// <exception cref="Exceptions.BadRequestException"></exception>
        /// <exception cref="Exceptions.NotFoundException"></exception>
        /// <exception cref="Exceptions.UnauthorizedException"></exception>
        /// <exception cref="Exceptions.ForbiddenException"></exception>
        Task<PendingAccount> ChangePassword(string oldPass, string newPass);

        /// <summary>
        /// Gets the email from the current token
        /// </summary>
        string GetEmailFromToken();

        /// <summary>
        /// Check if the current token is still valid
        /// </summary>
        /// <returns> True if the stored token is not null </returns> 
        bool HasToken();


        /// <summary>
        /// Remove the stored token, typically used in logout.
        /// </summary>
        void RemoveToken();
    }
}
