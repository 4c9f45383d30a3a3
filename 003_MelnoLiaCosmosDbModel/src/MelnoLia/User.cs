/*
 * Models a user of an account and the permission set it stores, and turns that into
 * EffectivePermission, which is never serialized. PtAccount calls CalculateEffectivePermissions
 * after loading. Records without UserPermission are first migrated from the obsolete role fields.
 * The role then picks either a copy of the stored permissions or UserPermission.FullPermissions,
 * the account type strips dealer and translation rights, and DealerAnyAccess is derived last.
 * Copies go through a JSON round trip, so edits to the effective set never reach the stored one.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
	public class User
	{
		/// <summary>
		/// Json.NET overwrites this when the JSON has a Uid; otherwise each load gets a fresh Guid.
		/// </summary>
		public Guid Uid { get; set; } = Guid.NewGuid();
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Email { get; set; }
		public string PasswordHash { get; set; }
		
		[JsonIgnore]
		public string FullName
		{
			get
			{
				// With both names null the result is " ", so Email is returned. With only
				// FirstName "Ann" the result is "Ann " with a trailing space.
				var s = FirstName + " " + LastName;
				if (string.IsNullOrWhiteSpace(s)) {
					return Email;
				}
				return s;
			}
		}

		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public PtUserRole PtUserRole { get; set; }

		public UserPermission UserPermission { get; set; }
		
		[JsonIgnore]
		public UserPermission EffectivePermission { get; private set; }


		internal void CalculateEffectivePermissions(PtAccount account)
		{
			UpdateNewProperties(account);

			EffectivePermission = Newtonsoft.Json.JsonConvert.DeserializeObject<UserPermission>(Newtonsoft.Json.JsonConvert.SerializeObject(UserPermission));
			if (UserPermission == null) {
				UserPermission = new UserPermission();
			}


			// An owner, administrator or super admin gets every flag regardless of what is stored.
			// Only plain users are limited to their stored permissions, and any other role value
			// throws.
			switch (PtUserRole)
			{
				case PtUserRole.User:
				{
					EffectivePermission = Newtonsoft.Json.JsonConvert.DeserializeObject<UserPermission>(Newtonsoft.Json.JsonConvert.SerializeObject(UserPermission));

					break;
				}
				case PtUserRole.Owner:
				case PtUserRole.Administrator:
				case PtUserRole.SuperAdmin:
				{
					// FullPermissions hands back a new copy, so the trimming below never changes
					// its cached instance.
					EffectivePermission = UserPermission.FullPermissions();
					break;
				}
				default: throw new ArgumentOutOfRangeException();
			}

			if (account != null)
			{
				// Dealer rights are kept only for dealer and MelnoLia accounts. Everyone else also
				// loses the installer PIN.
				if ((account.AccountType != AccountType.Dealer) && (account.AccountType != AccountType.MelnoLia))
				{
					EffectivePermission.DealerSettings = false;
					EffectivePermission.DealerShopSubscription = false;
					EffectivePermission.DealerShopBillings = false;
					EffectivePermission.DealerAccountBillings = false;
					EffectivePermission.DealerTerminalInstaller = false;
					EffectivePermission.DealerTerminalInstallerPinHash = string.Empty;
				}

				if (account.AccountType != AccountType.MelnoLia) {
					// A null Translations list keeps the right and an empty list removes it. An
					// entry whose Cultures is null stops the removal, because null <= 0 is false.
					if (account.Translations?.All(x => x.Cultures?.Count <= 0) == true) {
						EffectivePermission.Translation = false;
					}
				}
			}
			// FullPermissions sets only bools, so the default shop has to be copied from the
			// stored set for every role.
			EffectivePermission.MpkDefaultShopNumber = UserPermission.MpkDefaultShopNumber;


			// This is derived after the trims, so an account that lost its dealer flags also gets
			// false here, even though FullPermissions had set it true.
			EffectivePermission.DealerAnyAccess =
				EffectivePermission.DealerAccountBillings ||
				EffectivePermission.DealerSettings ||
				EffectivePermission.DealerShopBillings ||
				EffectivePermission.DealerShopSubscription ||
				EffectivePermission.DealerTerminalInstaller;
		}

		/// <summary>
		/// Runs only while UserPermission is null, building it once from the obsolete role fields.
		/// A SuperAdmin outside MelnoLia drops to a plain User.
		/// </summary>
		private void UpdateNewProperties(PtAccount account)
		{
			if (UserPermission == null)
			{
				// UserRole defaults to ShopAssistant, so a record without it migrates as a User
				// allowed MpkOrders.
				switch (UserRole)
				{
					case UserRole.SuperAdmin:
						{
							if (account.AccountType == AccountType.MelnoLia)
							{
								PtUserRole = PtUserRole.SuperAdmin;
							}
							else
							{
								PtUserRole = PtUserRole.User;
							}
							break;
						}
					case UserRole.AccountOwner:
						{
							PtUserRole = PtUserRole.Owner;
							break;

						}
					case UserRole.AccountManager:
						{
							PtUserRole = PtUserRole.Administrator;
							break;
						}
					case UserRole.ShopManager:
					case UserRole.ShopAssistant:
						{
							PtUserRole = PtUserRole.User;
							break;
						}
					default: throw new ArgumentOutOfRangeException();
				}



				// Roles other than User keep an empty set besides the default shop; their
				// effective rights come from FullPermissions anyway.
				UserPermission = new UserPermission();
				if (PtUserRole == PtUserRole.User)
				{
					UserPermission.MpkAllowedShops = MpkAllowedShops;
					if (DealerUserCanManageTranslations)
					{
						UserPermission.Translation = true;
					}
					if (DealerUserCanManageSubscriptions)
					{
						UserPermission.DealerShopSubscription = true;
					}
					if (DealerUserCanManagePlan)
					{
						UserPermission.DealerSettings = true;
					}

					if (UserRole == UserRole.ShopAssistant)
					{
						UserPermission.MpkOrders = true;
					}

					// A ShopManager gets orders, coupons and settings; a ShopAssistant gets only
					// orders.
					if (UserRole == UserRole.ShopManager)
					{
						UserPermission.MpkCoupon = true;
						UserPermission.MpkOrders = true;
						UserPermission.MpkSettings = true;
					}
				}

				UserPermission.MpkDefaultShopNumber = DefaultShopNumber;
			}
		}


		[OnDeserialized]
		internal void OnDeserializedMethod(StreamingContext context)
		{
			// A list of several shops, such as "12;15", is cut to the default shop when one is
			// set, and otherwise to "*".
			if ((UserPermission != null) && UserPermission.MpkAllowedShops.Contains(';'))
			{
				if (!string.IsNullOrEmpty(UserPermission.MpkDefaultShopNumber))
				{
					UserPermission.MpkAllowedShops = UserPermission.MpkDefaultShopNumber;
				}
				else
				{
					UserPermission.MpkAllowedShops = "*";
				}
			}

			// EffectivePermission is not read from JSON, so it starts as a copy of the stored set,
			// or null when none is stored. PtAccount's own callback runs after its users are read
			// and recomputes it.
			if (EffectivePermission == null) {
				EffectivePermission = Newtonsoft.Json.JsonConvert.DeserializeObject<UserPermission>(Newtonsoft.Json.JsonConvert.SerializeObject(UserPermission));
			}

		}

		
		//Obsoleti
		[Obsolete]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public UserRole UserRole { get; set; } = UserRole.ShopAssistant;

		/// <summary>
		/// This is a public field, which Json.NET still reads and writes. UpdateNewProperties
		/// copies it into UserPermission for plain users.
		/// </summary>
		[Obsolete]
		public string MpkAllowedShops = "*";

		[Obsolete]
		public string DefaultShopNumber { get; set; }

		[Obsolete]
		public bool DealerUserCanManageTranslations { get; set; }

		[Obsolete]
		public bool DealerUserCanManageSubscriptions { get; set; }

		[Obsolete]
		public bool DealerUserCanManagePlan { get; set; }
	}

	/// <summary>
	/// Every member ignores its default when writing, so false flags and "*" shop lists are left
	/// out of the JSON and restored from the initializers on read.
	/// </summary>
	public class UserPermission
	{
		/// <summary>
		/// Built on first use and reused; callers only ever get copies of it.
		/// </summary>
		private static UserPermission _fullPermission;

		public static UserPermission FullPermissions()
		{
			if (_fullPermission == null) {
				_fullPermission = new UserPermission();

				// Every public instance bool is set to true, including DealerAnyAccess. Strings
				// keep their initial values, so pins stay empty and shop lists stay "*".
				PropertyInfo[] properties = typeof(UserPermission).GetProperties(BindingFlags.Instance | BindingFlags.Public);
				foreach (PropertyInfo propertyInfo in properties) {
					if (propertyInfo.PropertyType == typeof(bool)) {
						propertyInfo.SetValue(_fullPermission, true);
					}
				}
			}

			return Newtonsoft.Json.JsonConvert.DeserializeObject<UserPermission>(Newtonsoft.Json.JsonConvert.SerializeObject(_fullPermission));
		}
		

		[JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
		[System.ComponentModel.DefaultValue(typeof(bool), "false")]
		//Gestione Traduzioni - Solo dealer
		public bool Translation { get; set; }

		[JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
		[System.ComponentModel.DefaultValue(typeof(bool), "false")]
		//Il dealer può accedere alla piattaforma di gestione
		public bool DealerAnyAccess { get; set; }

		[JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
		[System.ComponentModel.DefaultValue(typeof(bool), "false")]
		//Può modificare il piano associato
		public bool DealerSettings { get; set; }

		[JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
		[System.ComponentModel.DefaultValue(typeof(bool), "false")]
		//Gestione abbonamenti
		public bool DealerShopSubscription { get; set; }

		[JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
		[System.ComponentModel.DefaultValue(typeof(bool), "false")]
		//Gestione Fatturazioni abbonamenti
		public bool DealerShopBillings { get; set; }

		[JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
		[System.ComponentModel.DefaultValue(typeof(bool), "false")]
		//Gestione Fatturazioni verso MelnoLia
		public bool DealerAccountBillings { get; set; }

		[JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
		[System.ComponentModel.DefaultValue(typeof(bool), "false")]
		//Gestione password installatore
		public bool DealerTerminalInstaller { get; set; }

		/// <summary>
		/// CalculateEffectivePermissions blanks this in the effective set for accounts that are
		/// neither Dealer nor MelnoLia.
		/// </summary>
		[JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
		[System.ComponentModel.DefaultValue("")]
		//Password installatore
		public string DealerTerminalInstallerPinHash { get; set; } = "";

		[JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
		[System.ComponentModel.DefaultValue("*")]
		//Elenco numeri negozi
		public string MpkAllowedShops { get; set; } = "*";

		[JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
		[System.ComponentModel.DefaultValue("*")]
		//Elenco canali di vendita
		public string MpkAllowedSalesChannels { get; set; } = "*";

		/// <summary>
		/// Null by default and then omitted; CalculateEffectivePermissions copies it into every
		/// effective set.
		/// </summary>
		[JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
		[System.ComponentModel.DefaultValue(default(string))]
		//Negozio di default
		public string MpkDefaultShopNumber { get; set; }

		[JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
		[System.ComponentModel.DefaultValue(typeof(bool), "false")]
		//Gestione Ordini
		public bool MpkOrders { get; set; }

		[JsonProperty(DefaultValueHandling= Newtonsoft.Json.DefaultValueHandling.Ignore)]
		[System.ComponentModel.DefaultValue(typeof(bool), "false")]
		//Gestione Coupon
		public bool MpkCoupon { get; set; }

		[JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
		[System.ComponentModel.DefaultValue(typeof(bool), "false")]
		//Gestione impostazioni
		public bool MpkSettings { get; set; }

		[JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
		[System.ComponentModel.DefaultValue(typeof(bool), "false")]
		//Gestione Abbonamento
		public bool MpkSubscription { get; set; }

		[JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
		[System.ComponentModel.DefaultValue(typeof(bool), "false")]
		//Gestione numeri TS
		public bool MpkTerminalStaff { get; set; }

		[JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
		[System.ComponentModel.DefaultValue("")]
		//Password terminale
		//Ex PasswordHash;
		public string MpkTerminalPinHash { get; set; } = "";


		
		
	}
}
