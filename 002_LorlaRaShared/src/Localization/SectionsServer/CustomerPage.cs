/*
 * Holds the texts of the customer landing page: the top section, the main find-shop buttons, the
 * app download block and the tips.
 */
namespace LorlaRa.Shared.Localization.SectionsServer;

public class CustomerPage
{
   public string SectionTopLine1 { get; set; } = "Photos are not just pixels on your screen!";
   public string SectionTopLine2 { get; set; } = "Order prints and create unique gifts for yourself and your loved ones. Choose from a number of photo shops from all over the country.";
   public string SectionMainButtonStart { get; set; } = "Find a shop";
   public string SectionMainButtonSearch { get; set; } = "Search";
   /// <summary>
   /// The two download lines form one sentence split across two strings, which is why Line2 starts
   /// in lower case.
   /// </summary>
   public string SectionDownloadLine1 { get; set; } = "Download the app today";
   public string SectionDownloadLine2 { get; set; } = "and discover a world of possibilities.";
   public string SectionDownloadQrCode { get; set; } = "Scan QR Code";
   public string SectionTipsHeader { get; set; } = "It's as simple as that!";
   /// <summary>
   /// The tip texts are numbered 2 to 4 and follow SectionTipsHeader.
   /// </summary>
   public string SectionTips2 { get; set; } = "Explore shops that offer various kinds of photo products. Compare the prices, quality, and designs of these.";
   public string SectionTips3 { get; set; } = "Find products that suit your needs and preferences, then personalise them by uploading your photos.";
   public string SectionTips4 { get; set; } = "Choose convenient payment and delivery terms and wait for your order to be ready.";
}
