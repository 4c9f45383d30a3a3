/*
 * Holds user-facing validation messages. MinCharacters needs one format argument. GreaterThanZero
 * is a static field, not a const, so it can be changed at runtime.
 */
namespace MelnoLia.BlazorComponents.Localization.Repositories;

public static class ValidationsRepository
{
    public const string UnexpectedException = "An unexpected error has occurred.  Please try again or contact your administrator.";
    public const string RequiredFields = "This field is required.";
    public const string RequiredAndUniqueFields = "This field is required and must be unique.";
    public const string IncorrectEmail = "Email address is incorrect.";
    public const string MinCharacters = "Minimum {0} characters required."; //{0} placeholder

    // Variables
    public static string GreaterThanZero = "Value must be greater than zero.";
}
