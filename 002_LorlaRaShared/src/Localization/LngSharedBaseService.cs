/*
 * Holds the localized text sections of the shared app and server layers: one shared enum section,
 * an app group and a server group, each section starting with its default texts. SetValues copies
 * sections from another instance through a JSON round trip, so this instance gets its own objects
 * rather than references into the source, and ClearValues sets one group to null. In both methods
 * the Types argument picks the group, and the shared enum section is handled on every call.
 */
using System.ComponentModel.DataAnnotations.Schema;
using MelnoLia.CosmosDb.Model.Lng;
using Newtonsoft.Json;
using LorlaRa.Shared.Localization.SectionsApp;
using LorlaRa.Shared.Localization.SectionsServer;
using LorlaRa.Shared.Localization.SectionsShared;

namespace LorlaRa.Shared.Localization;

public class LngSharedBaseService : LngBaseService
{
   /// <summary>
   /// Selects the section group that SetValues and ClearValues work on.
   /// </summary>
   public enum Types
   {
      App,
      Server
   }
   
   public string ApplicationName = "{WebApp}";
   
   public EnumSectionShared EnumsShared { get; set; } = new();
   public EnumSectionServer EnumsServer = new();
   public ShopSectionServer ShopServer = new();
   public ReportSectionServer ReportServer = new();
   public SocialSectionServer SocialServer = new();
   public PaySectionServer PayServer = new();
   public ErrorSectionServer ErrorServer = new();
   public SubscriptionSectionServer SubscriptionServer = new();
   public EnumSectionApp EnumsApp { get; set; } = new ();
   public ShopSectionApp ShopApp { get; set; } = new();
   public MauiSectionApp MauiApp { get; set; } = new();
   public AppSection App { get; set; } = new();
   public CommonSectionApp CommonApp { get; set; } = new();
   public ComponentSectionApp ComponentsApp { get; set; } = new();
   public UserSectionApp UserApp { get; set; } = new();
   public MainSectionApp MainApp { get; set; } = new();
   public ErrorSectionApp ErrorApp { get; set; } = new();
   
   /// <summary>
   /// Each section is serialized with Json.NET and parsed back into a new object, so later edits to
   /// newValue do not reach this instance; a null section in newValue is written as "null" and
   /// comes back as null.
   /// </summary>
   public void SetValues (LngSharedBaseService newValue, Types type)
   {
      EnumsShared = JsonConvert.DeserializeObject<EnumSectionShared>(JsonConvert.SerializeObject(newValue.EnumsShared));
      
      // The App and Server checks are independent: a call copies one group and leaves the other
      // group as it was.
      if (type == Types.App)
      {
         EnumsApp = JsonConvert.DeserializeObject<EnumSectionApp>(JsonConvert.SerializeObject(newValue.EnumsApp));
         ShopApp = JsonConvert.DeserializeObject<ShopSectionApp>(JsonConvert.SerializeObject(newValue.ShopApp));
         App = JsonConvert.DeserializeObject<AppSection>(JsonConvert.SerializeObject(newValue.App));
         CommonApp = JsonConvert.DeserializeObject<CommonSectionApp>(JsonConvert.SerializeObject(newValue.CommonApp));
         ComponentsApp = JsonConvert.DeserializeObject<ComponentSectionApp>(JsonConvert.SerializeObject(newValue.ComponentsApp));
         UserApp = JsonConvert.DeserializeObject<UserSectionApp>(JsonConvert.SerializeObject(newValue.UserApp));
         MainApp = JsonConvert.DeserializeObject<MainSectionApp>(JsonConvert.SerializeObject(newValue.MainApp));
         ErrorApp = JsonConvert.DeserializeObject<ErrorSectionApp>(JsonConvert.SerializeObject(newValue.ErrorApp));
         MauiApp = JsonConvert.DeserializeObject<MauiSectionApp>(JsonConvert.SerializeObject(newValue.MauiApp));
      }

      if (type == Types.Server)
      {
         EnumsServer = JsonConvert.DeserializeObject<EnumSectionServer>(JsonConvert.SerializeObject(newValue.EnumsServer));
         ShopServer = JsonConvert.DeserializeObject<ShopSectionServer>(JsonConvert.SerializeObject(newValue.ShopServer));
         ReportServer = JsonConvert.DeserializeObject<ReportSectionServer>(JsonConvert.SerializeObject(newValue.ReportServer));
         SocialServer = JsonConvert.DeserializeObject<SocialSectionServer>(JsonConvert.SerializeObject(newValue.SocialServer));
         PayServer = JsonConvert.DeserializeObject<PaySectionServer>(JsonConvert.SerializeObject(newValue.PayServer));
         ErrorServer = JsonConvert.DeserializeObject<ErrorSectionServer>(JsonConvert.SerializeObject(newValue.ErrorServer));
         SubscriptionServer = JsonConvert.DeserializeObject<SubscriptionSectionServer>(JsonConvert.SerializeObject(newValue.SubscriptionServer));
      }
   }

   /// <summary>
   /// After this call, reading a member of a nulled section throws NullReferenceException until
   /// SetValues with the same type fills the section again.
   /// </summary>
   public void ClearValues (Types type)
   {
      // Re-copies the shared enum section through JSON, so it stays filled but no longer shares an
      // object with the instance it was copied from.
      EnumsShared = JsonConvert.DeserializeObject<EnumSectionShared>(JsonConvert.SerializeObject(EnumsShared));
      
      if (type == Types.App)
      {
         EnumsApp = null;
         ShopApp = null;
         App = null;
         CommonApp = null;
         ComponentsApp = null;
         UserApp = null;
         MainApp = null;
         ErrorApp = null;
      }

      if (type == Types.Server)
      {
         EnumsServer = null;
         ShopServer = null;
         ReportServer = null;
         SocialServer = null;
         PayServer = null;
         ErrorServer = null;
         SubscriptionServer = null;
      }
   }
}
