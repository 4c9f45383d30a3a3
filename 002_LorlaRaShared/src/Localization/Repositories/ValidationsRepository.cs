/*
 * Fixed English validation and error messages, kept in one static class so every caller reads the
 * same text.
 */
namespace LorlaRa.Shared.Localization.Repositories;

public static class ValidationsRepository
{
    public const string UnexpectedException = "An unexpected error occurred. Please try again or contact your administrator.";
    public const string RequiredFields = "This field is required.";
    public const string IncorrectEmail = "Email address is incorrect.";
    public const string IncorrectPhone = "Phone number is incorrect.";
    /// <summary>
    /// Composite-format text: string.Format(MinCharacters, 8) gives "Minimum 8 characters
    /// required."
    /// </summary>
    public const string MinCharacters = "Minimum {0} characters required.";

    /// <summary>
    /// This is a static field, not a constant, so it is read at run time, can be reassigned, and
    /// cannot be used where C# requires a constant such as an attribute argument.
    /// </summary>
    public static string GreaterThanZero = "Value must be greater than zero.";
}
