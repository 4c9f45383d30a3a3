/*
 * Stores a customer account with its owner, users and settings in one document partitioned by
 * Type. Once Json.NET finishes reading it, the account asks its owner and each user to compute
 * effective permissions from the account's type and translations, at most once per instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
	public class PtAccount : CosmosDocument
	{
		public static readonly string AccountNameNotActivate = "NotActivated";
		public string Type { get; set; } = "PtAccount";
		public string AccountName { get; set; }

		private string accountNumber;
		public string AccountNumber
		{
			get => accountNumber;
			// A non-blank number is also copied to SystemId. Null or blank leaves SystemId as it
			// was.
			set
			{
				accountNumber = value;
				if (!string.IsNullOrWhiteSpace(value))
				{
					SystemId = value;
				}
			}
		}

		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public AccountType AccountType { get; set; }

		public bool IsDealerAccount => AccountType == AccountType.Dealer;
		public Dealer Dealer { get; set; }
		public List<LngResourceAssigned> Translations { get; set; }
		public CompanyData Company { get; set; }
		public User Owner { get; set; }
		public List<User> Users { get; set; }
		public SolutionConsent ConsentMpk { get; set; } = new SolutionConsent();

		public override string PartitionKey => this.Type;

		public int MpkServicesCount { get; set; }


		[JsonIgnore]
		public string DealerShortInfo
		{
			get
			{
				if (Dealer != null)
				{
					return Company.CompanyName + " [" + Dealer.DealerCode + "]";
				}
				return "";
			}
		}

		[JsonIgnore]
		public bool NeedSetPermission { get;private set; } = true;

		[JsonIgnore]
		public bool NeedUpdatePermission { get; set; } 

		[OnDeserialized]
		internal void OnDeserializedMethod(StreamingContext context)
		{
			CalculateEffectivePermissions();
		}


		private void CalculateEffectivePermissions()
		{
			// The flag is cleared on the first run, so any later call does nothing.
			if (NeedSetPermission)
			{
				NeedSetPermission = false;

				// This is computed before the user calls, which fill in any missing
				// UserPermission, so it records whether the stored data lacked them. A null Owner
				// counts as missing.
				NeedUpdatePermission = (Owner?.UserPermission == null) || (Users?.Any(x => x.UserPermission == null) == true);
				
				Owner?.CalculateEffectivePermissions(this);
				if (Users != null) {
					foreach (User user in Users) {
						user.CalculateEffectivePermissions(this);
					}
				}
			}
		}

	}
}
