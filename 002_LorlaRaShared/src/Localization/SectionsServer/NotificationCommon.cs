/*
 * Holds the footer shared by notification emails; it uses the {SolutionName} token and a [br]
 * marker where the text splits onto a second line.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class NotificationCommon
{
   public string FooterInfo { get; set; } = "The sender of this message is Northwind Imaging, with its headquarters in Poland, 00-000 Sample City, 1 Example Street. It was sent in accordance with the terms of your {SolutionName} membership, from an address which does not accept incoming mail and is used for sending notifications only.[br]© 2023 Northwind Imaging. All rights reserved.";
}
