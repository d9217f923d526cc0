/*
 * Checks form input with static functions: four password rules, which IsPasswordValid combines,
 * and an e-mail pattern match. A null input fails every check.
 */
using System.Text.RegularExpressions;

namespace WelsaVan.Core.Constants;

/// <summary>
/// Password strength rules and the e-mail check used by the password and sign-up forms.
/// </summary>
public static class Validators
{
    static readonly Regex emailRegex = new(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.None, TimeSpan.FromSeconds(2));

    public static bool IsPasswordLongEnough(string? password) => password?.Length >= 8;

    public static bool DoesPasswordHaveNumber(string? password) => password?.Any(char.IsDigit) == true;

    /// <summary>
    /// Whitespace is excluded, so a space does not count as the special character.
    /// </summary>
    public static bool DoesPasswordHaveSpecial(string? password) =>
        password?.Any(c => !char.IsLetterOrDigit(c) && !char.IsWhiteSpace(c)) == true;

    public static bool DoesPasswordHaveCapitalAndLower(string? password) =>
        password?.Any(char.IsUpper) == true && password.Any(char.IsLower);

    public static bool IsPasswordValid(string? password) =>
        IsPasswordLongEnough(password) && DoesPasswordHaveNumber(password)
        && DoesPasswordHaveSpecial(password) && DoesPasswordHaveCapitalAndLower(password);

    public static bool IsEmailValid(string? email) => email is not null && emailRegex.IsMatch(email);
}
