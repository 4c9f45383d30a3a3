/*
 * Default English texts for subscription billing: short log entries for utilization, expiry,
 * locking, renewal and settlement, and for each email event an H1 line plus a full body. Log
 * entries use indexed composite slots such as {0}. The full bodies instead use named tokens such
 * as {ShopNumber} and {BillingNumber} with paired bracket tags, so the two kinds need different
 * filling. Line breaks are \r\n escapes inside the literals. The one section is created with
 * new(), and EmailSubscriptionPlanDetails is a public field among properties.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class SubscriptionSectionServer
{
    public MessageSubscriptionBillingAndLog SubscriptionBillingAndLogMessage { get; set; } = new();

    public class MessageSubscriptionBillingAndLog
    {
        /// <summary>
        /// The full and part forms differ by one slot: string.Format(UtilizationPartMessage, 12,
        /// 345, 3, 10) gives "Utilization:", a CR LF, then "Shop 12, Order #345, 3 of 10 billing
        /// files", while the full form takes three arguments.
        /// </summary>
        public string UtilizationFullMessage { get; set; } = "Utilization:\r\nShop {0}, Order #{1}, {2} billing files";
        public string UtilizationPartMessage { get; set; } = "Utilization:\r\nShop {0}, Order #{1}, {2} of {3} billing files";
        public string ExpirationDueFileMessage { get; set; } = "Expired due to billing files";
        public string ExpirationDueDateMessage { get; set; } = "Expired due to date";      
        public string ExpirationDueFileBecauseOfErrorMessage { get; set; } = "Expired due to billing files. Automatic renewal failed because a Dealer account or a Subscription Plan does not exist.";
        /// <summary>
        /// Three slots after the line break, separated by commas; fewer than three arguments throws
        /// FormatException.
        /// </summary>
        public string LockDueBillingOverdue { get; set; } = "Locked due to overdue payment.\r\nBilling: {0}, {1}, {2}";
        /// <summary>
        /// AutoRenew takes five arguments, {0} to {4}. The WithTerminals variant puts a terminals
        /// value at {4} and moves the last value to {5}, so it needs six. The two
        /// ExpirationPostpaid texts repeat the same shape.
        /// </summary>
        public string AutoRenew { get; set; } = "Auto renew with plan: {0}\r\n{1} billing files, {2}, {3}, {4}";
        public string AutoRenewWithTerminals { get; set; } = "Auto renew with plan: {0}\r\n{1} billing files, {2}, {3}, terminals {4}, {5}";
        /// <summary>
        /// string.Format(SettledUsedBillingFiles, 40, "start", "end") gives "Settled used billing
        /// files: 40; Period: start - end".
        /// </summary>
        public string SettledUsedBillingFiles { get; set; } = "Settled used billing files: {0}; Period: {1} - {2}";
        public string ExpirationPostpaid { get; set; } = "Settled expired postpaid with plan: {0}\r\n{1} billing files, {2}, {3}, {4}";
        public string ExpirationPostpaidWithTerminals { get; set; } = "Settled expired postpaid with plan: {0}\r\n{1} billing files, {2}, {3}, terminals {4}, {5}";
        /// <summary>
        /// The H1 lines take the value after "Shop #" by index as {0}, while the matching full
        /// bodies take it as the named token {ShopNumber}, so filling one does not fill the other.
        /// </summary>
        public string EmailSubscriptionExpiredMessageH1 { get; set; } = "Your Subscription has expired (Shop #{0})";
        /// <summary>
        /// Tags come in open and close pairs: [h]…[/h], [b]…[/b], [List] with nested
        /// [ListItem]…[/ListItem], and [LinkAdmin]…[/LinkAdmin]. string.Format on this body throws
        /// FormatException, because {ShopNumber} is not an indexed slot.
        /// </summary>
        public string EmailSubscriptionExpiredDeuDateFullMessage { get; set; } = "[h]Your Subscription has expired[/h]\r\n(the expiration date has been reached)\r\n\r\nYour [b]#{ShopNumber}[/b] shop has been temporarily locked to your customers.\r\n\r\n[b]Required action:[/b]\r\n[List][ListItem]To unlock your shop, sign in to the [LinkAdmin]Admin panel[/LinkAdmin], go to the [b]Subscription[/b] section and [b]renew it[/b].[/ListItem][ListItem]Enable the [b]Subscription auto renewal[/b] to avoid your shop downtime in the future.[/ListItem][/List]";
        /// <summary>
        /// Matches the due-date body except for the parenthesised reason line, so a wording change
        /// to the shared part has to be made in both.
        /// </summary>
        public string EmailSubscriptionExpiredFileLimitFullMessage { get; set; } = "[h]Your Subscription has expired[/h]\r\n(the Billing files limit has been reached)\r\n\r\nYour [b]#{ShopNumber}[/b] shop has been temporarily locked to your customers.\r\n\r\n[b]Required action:[/b]\r\n[List][ListItem]To unlock your shop, sign in to the [LinkAdmin]Admin panel[/LinkAdmin], go to the [b]Subscription[/b] section and [b]renew it[/b].[/ListItem][ListItem]Enable the [b]Subscription auto renewal[/b] to avoid your shop downtime in the future.[/ListItem][/List]";
        public string EmailSettlementOverdueMessageH1 { get; set; } = "Your Subscription has been locked (Shop #{0})";
        /// <summary>
        /// Adds {BillingNumber} and a [PayButton]…[/PayButton] pair, and ends with a trailing
        /// space, as the manual renew, exchange and purchase bodies also do.
        /// </summary>
        public string EmailSettlementOverdueFullMessage { get; set; } = "[h]Your Subscription has been locked[/h]\r\nbecause of an overdue payment on your account.\r\n\r\nYour [b]#{ShopNumber}[/b] shop is temporarily [b]unavailable to your customers[/b]\r\nand new orders cannot be placed.\r\n\r\nTo unlock it, please pay the bill no.: [b]{BillingNumber}[/b]\r\n\r\n[PayButton]Pay now[/PayButton]\r\n\r\nIf all your bills have already been paid, contact the dealer immediately to clarify the issue and unlock your shop. ";
        public string EmailAutoRenewMessageH1 { get; set; } = "Your Subscription has been renewed (Shop #{0})";
        /// <summary>
        /// A public field with four indexed slots, {0} to {3}, so string.Format needs four
        /// arguments.
        /// </summary>
        public string EmailSubscriptionPlanDetails = "{0} billing files, {1}, {2}, {3}";
        /// <summary>
        /// The renewal, exchange and purchase bodies share a {SubscriptionPlan} token and a bill
        /// block made of {ShopNumber}, {BillingNumber}, {BillingValue} and {BillingDueDate}, so
        /// each of those five names needs a value.
        /// </summary>
        public string EmailAutoRenewDueDateFullMessage { get; set; } = "[h]Your Subscription has been renewed automatically[/h]\r\naccording to your shop settings.\r\n\r\n[b]Reason[/b]:\r\nThe expiration date of the previous Subscription has been reached.\r\n\r\n[b]Your current Subscription Plan:[/b]\r\n{SubscriptionPlan}\r\n\r\n[b]A new bill for your #{ShopNumber} shop has been generated.[/b]\r\n\r\n[b]Bill no.:[/b] {BillingNumber}\r\n[b]Value:[/b] {BillingValue}\r\n[b]Due date:[/b] {BillingDueDate}\r\n\r\n[PayButton]Pay now[/PayButton]\r\n\r\n[b]Tips:[/b][List][ListItem]Pay your bills as you go to avoid the shop downtime.[/ListItem][ListItem]Don't leave your payment to the last minute, remember that it will take some time to post your payment.[/ListItem][/List]";
        public string EmailAutoRenewFileLimitFullMessage { get; set; } = "[h]Your Subscription has been renewed automatically[/h]\r\naccording to your shop settings.\r\n\r\n[b]Reason:[/b]\r\nThe Billing files limit contracted in the previous Subscription has been reached.\r\n\r\n[b]Your current Subscription Plan:[/b]\r\n{SubscriptionPlan}\r\n\r\n[b]A new bill for your #{ShopNumber} shop has been generated.[/b]\r\n\r\n[b]Bill no.:[/b] {BillingNumber}\r\n[b]Value:[/b] {BillingValue}\r\n[b]Due date:[/b] {BillingDueDate}\r\n\r\n[PayButton]Pay now[/PayButton]\r\n\r\n[b]Tips:[/b][List][ListItem]Pay your bills as you go to avoid the shop downtime.[/ListItem][ListItem]Don't leave your payment to the last minute, remember that it will take some time to post your payment.[/ListItem][/List]";
        public string EmailManualRenewMessageH1 { get; set; } = "Your Subscription has been renewed (Shop #{0})";
        /// <summary>
        /// Manual renewal and exchange also contain {SubscriptionRenewalUser}, which the automatic
        /// renewal bodies lack.
        /// </summary>
        public string EmailManualRenewFullMessage { get; set; } = "[h]Thank you for renewing your Subscription[/h]\r\n(renewed manually by {SubscriptionRenewalUser})\r\n\r\n[b]You current Subscription Plan:[/b]\r\n{SubscriptionPlan}\r\n\r\n[b]A new bill for your #{ShopNumber} shop has been generated.[/b]\r\n\r\n[b]Bill no.:[/b] {BillingNumber}\r\n[b]Value:[/b] {BillingValue}\r\n[b]Due date:[/b] {BillingDueDate}\r\n\r\n[PayButton]Pay now[/PayButton]\r\n\r\n[b]Tips:[/b][List][ListItem]Pay your bills as you go to avoid the shop downtime.[/ListItem][ListItem]Don't leave your payment to the last minute, remember that it will take some time to post your payment.[/ListItem][/List] ";
        public string EmailExchangeMessageH1 { get; set; } = "Your Subscription has been exchanged (Shop #{0})";
        public string EmailExchangeFullMessage { get; set; } = "[h]Your Subscription has just been exchanged [/h]\r\n(manually by {SubscriptionRenewalUser})\r\n\r\n[b]You current Subscription Plan:[/b]\r\n{SubscriptionPlan}\r\n\r\n[b]A new bill for your #{ShopNumber} shop has been generated.[/b]\r\n\r\n[b]Bill no.:[/b] {BillingNumber}\r\n[b]Value:[/b] {BillingValue}\r\n[b]Due date:[/b] {BillingDueDate}\r\n\r\n[PayButton]Pay now[/PayButton]\r\n\r\n[b]Tips:[/b][List][ListItem]Pay your bills as you go to avoid the shop downtime.[/ListItem][ListItem]Don't leave your payment to the last minute, remember that it will take some time to post your payment.[/ListItem][/List] ";
        public string EmailPurchaseMessageH1 { get; set; } = "Subscription purchase confirmation (Shop #{0})";
        /// <summary>
        /// The tip list here has three items, where the renewal bodies have two.
        /// </summary>
        public string EmailPurchaseFullMessage { get; set; } = "[h]Thank you for your order[/h]\r\n(Subscription purchase in the Admin panel) \r\n\r\n[b]You current Subscription Plan:[/b]\r\n{SubscriptionPlan}\r\n\r\n[b]A new bill for your #{ShopNumber} shop has been generated.[/b]\r\n\r\n[b]Bill no.:[/b] {BillingNumber}\r\n[b]Value:[/b] {BillingValue}\r\n[b]Due date:[/b] {BillingDueDate}\r\n\r\n[PayButton]Pay now[/PayButton]\r\n\r\n[b]Tips:[/b][List][ListItem]We strongly recommend enabling the Auto renewal option of your Subscription to keep your shop up and running. [/ListItem][ListItem]Pay your bills as you go to avoid the shop downtime.[/ListItem][ListItem]Don't leave your payment to the last minute, remember that it will take some time to post your payment.[/ListItem][/List] ";
    }
}
