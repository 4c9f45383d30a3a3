/*
 * Holds the texts of the server error page; Identity ends with a space so that the detailed
 * message can follow it directly.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class ErrorSectionServer
{
   public string Title { get; set; } = "Error on page";
   public string Message { get; set; } = "Something went wrong. Please check the message below.";
   public string Identity { get; set; } = "Detailed message: ";
   public string Description { get; set; } = "Due to an unexpected service error this page has stopped working. Please go back and try again.";
}
