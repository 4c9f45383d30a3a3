using System.Text;

namespace LorlaRa.Client.Services;

public static class ExceptionExtension
{
    /// <summary>
    /// The exception for a log text: type, message and stack trace, then the same for each inner
    /// exception down the chain. Empty for no exception.
    /// </summary>
    public static string BuildExceptionMessage(this Exception exception)
    {
        var result = new StringBuilder();
        var current = exception;
        while (current != null)
        {
            if (current != exception)
                result.Append("\r\nInner exception: ");
            result.Append($"{current.GetType()}: {current.Message}");
            if (!string.IsNullOrEmpty(current.StackTrace))
                result.Append("\r\n" + current.StackTrace);
            current = current.InnerException;
        }
        return result.ToString();
    }
}
