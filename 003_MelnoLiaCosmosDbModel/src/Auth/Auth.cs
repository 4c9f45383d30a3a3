/*
 * Defines authentication records that derive from AuthBase: a user action record, token records
 * for the DorroLor programs, and a connection token. PtAccountUserAuth and DorroLorConnectionAuth
 * build a token in Initialize and set its expiry in RefreshToken. RefreshToken derives
 * SecondsToLive, DateUpdate, DateToLive and the inherited TimeToLive from one TimeSpan, so these
 * four values always agree. The program subclasses set PtAccountProgram in their constructors and
 * then call Initialize and RefreshToken with their own lifetime. Initialize must run after
 * PtAccountProgram is set, because it picks the token prefix from that value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MelnoLia.CosmosDb.Model.Mpk;
using System;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;

namespace MelnoLia.CosmosDb.Model.Auth
{
	public class UserAuth : AuthBase
	{
		public override string Type { get; set; } = nameof(UserAuth);

		/// <summary>
		/// StringEnumConverter writes Action by member name rather than by number, so renaming a
		/// UserAuthType member changes the stored text.
		/// </summary>
		[JsonConverter(typeof(StringEnumConverter))]
		public UserAuthType Action { get; set; }

		public Guid UserUid { get; set; }

		/// <summary>
		/// DefaultValue(null) combined with DefaultValueHandling.Ignore keeps this property out of
		/// the JSON whenever it is null.
		/// </summary>
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
		[DefaultValue(null)]
		public Guid? LorlaRaDefaultAppUser { get; set; }

		public MpkBrand? Brand { get; set; }

		public string ShopNumber { get; set; }

		public string Email { get; set; }
	}

	public class PtAccountUserAuth : AuthBase
	{
		/// <summary>
		/// 0 is not a member of this enum, so a PtAccountProgram left at its default value makes
		/// Initialize throw.
		/// </summary>
		public enum PtAccountPrograms
		{
			DorroLorAdmin = 10,
			DorroLorDownloader = 20,
			[Obsolete] DorroLorTerminal = 30,
		};

		/// <summary>
		/// Initialize prepends one of these prefixes to the token, so a token's program can be read
		/// from its start, as in "admin_".
		/// </summary>
		public const string TokenPrefix_DorroLorAdmin = "admin_";
		public const string TokenPrefix_DorroLorDownloader = "downloader_";
		public const string TokenPrefix_DorroLorTerminal = "terminal_";

		public PtAccountPrograms PtAccountProgram { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public UserAuthType Action { get; set; } = UserAuthType.AutoLogin;

		public override string Type { get; set; } = nameof(PtAccountUserAuth);

		public Model.Mpk.MpkBrand Brand {get; set; }
		public Guid UserUid { get; set; }
		public string UserEmail { get; set; }
		public string ShopNumber { get; set; }

		public DateTimeOffset DateCreate { get; set; }
		public DateTimeOffset DateUpdate { get; set; }
		public DateTimeOffset DateToLive { get; set; }
		public long SecondsToLive { get; set; }

		/// <summary>
		/// Builds the token from two GUIDs in their default 36-character form, 72 characters in
		/// all, and then prefixes it. An admin token is therefore 78 characters long. The method
		/// does not touch expiry, which RefreshToken sets.
		/// </summary>
		public void Initialize()
		{
			DateCreate = DateTimeOffset.UtcNow;
			Token = $"{Guid.NewGuid()}{Guid.NewGuid()}";

			string toke_prefix = "";
			switch (PtAccountProgram)
			{
				case PtAccountPrograms.DorroLorAdmin: toke_prefix = TokenPrefix_DorroLorAdmin; break;
				case PtAccountPrograms.DorroLorDownloader: toke_prefix = TokenPrefix_DorroLorDownloader; break;
				case PtAccountPrograms.DorroLorTerminal: toke_prefix = TokenPrefix_DorroLorTerminal; break;

				// An undefined value, such as the default 0, stops the method before ProgramName
				// or Token gets its prefix, although DateCreate and the bare token are already set
				// by then.
				default: throw new ArgumentOutOfRangeException(nameof(PtAccountProgram), PtAccountProgram, null);
			}

			// ProgramName holds the enum name, for example "DorroLorAdmin", not its number.
			ProgramName = PtAccountProgram.ToString();

			Token = toke_prefix + Token;
		}

		/// <summary>
		/// Example: 7 days gives a TotalSeconds of 604800, and DateToLive is 604800 seconds after
		/// now. The cast to long drops any fractional second. Convert.ToInt32 throws
		/// OverflowException when a lifetime exceeds int.MaxValue seconds, which is about 68 years.
		/// </summary>
		public void RefreshToken(TimeSpan timeToLive)
		{
			SecondsToLive = (long)timeToLive.TotalSeconds;

			DateUpdate = DateTimeOffset.UtcNow;
			DateToLive = DateUpdate.AddSeconds(SecondsToLive);

			TimeToLive = Convert.ToInt32(SecondsToLive);
		}
	}

	public class DorroLorAdminUserAuth : PtAccountUserAuth
	{
		public override string Type { get; set; } = nameof(DorroLorDownloaderUserAuth);

		private static TimeSpan TokenDorroLorDownloaderTimeToLive = TimeSpan.FromDays(7);

		/// <summary>
		/// PtAccountProgram must be assigned before Initialize runs, because Initialize chooses the
		/// prefix from it. Every construction therefore produces a fresh token and a 7-day expiry.
		/// </summary>
		public DorroLorAdminUserAuth()
		{
			PtAccountProgram = PtAccountPrograms.DorroLorAdmin;

			Initialize();
			RefreshToken();
		}

		public void RefreshToken()
		{
			RefreshToken(TokenDorroLorDownloaderTimeToLive);
		}
	}

	public class DorroLorDownloaderUserAuth : PtAccountUserAuth
	{
		public override string Type { get; set; } = nameof(DorroLorDownloaderUserAuth);

		private static TimeSpan TokenDorroLorDownloaderTimeToLive = TimeSpan.FromDays(7);

		public DorroLorDownloaderUserAuth()
		{
			PtAccountProgram = PtAccountPrograms.DorroLorDownloader;

			Initialize();
			RefreshToken();
		}

		public void RefreshToken()
		{
			RefreshToken(TokenDorroLorDownloaderTimeToLive);
		}
	}

	[Obsolete]
	public class DorroLorTerminalUserAuth : PtAccountUserAuth
	{
		public override string Type { get; set; } = nameof(DorroLorTerminalUserAuth);

		public int TerminalNumber { get; set; }

		/// <summary>
		/// 15 days gives 1296000 seconds for SecondsToLive and TimeToLive.
		/// </summary>
		private static TimeSpan TokenMpkTerminalTimeToLive = TimeSpan.FromDays(15);

		/// <summary>
		/// Same order as the other program records: set the program, build a "terminal_" token,
		/// then apply the 15-day lifetime.
		/// </summary>
		public DorroLorTerminalUserAuth()
		{
			PtAccountProgram = PtAccountPrograms.DorroLorTerminal;

			Initialize();
			RefreshToken();
		}

		public void RefreshToken()
		{
			RefreshToken(TokenMpkTerminalTimeToLive);
		}
	}

	public class DorroLorConnectionAuth : AuthBase
	{
		public override string Type { get; set; } = nameof(DorroLorConnectionAuth);

		public const string TokenPrefix = "con_";

		public DateTimeOffset DateCreate { get; set; }
		public DateTimeOffset DateUpdate { get; set; }
		public DateTimeOffset DateToLive { get; set; }
		public long SecondsToLive { get; set; }

		/// <summary>
		/// Unlike PtAccountUserAuth, this has no program switch and cannot throw; ProgramName is
		/// always "SCA".
		/// </summary>
		public void Initialize()
		{
			DateCreate = DateTimeOffset.UtcNow;

			// The token is one GUID followed by the UTC tick count, for example "con_" + 36
			// characters + "_" + ticks.
			Token = $"{Guid.NewGuid()}_{DateTime.UtcNow.Ticks}";
			ProgramName = "SCA";

			Token = TokenPrefix + Token;
		}

		/// <summary>
		/// Same arithmetic as PtAccountUserAuth.RefreshToken: a 1-hour TimeSpan gives 3600 seconds,
		/// and DateToLive is set to 3600 seconds after now.
		/// </summary>
		public void RefreshToken(TimeSpan timeToLive)
		{
			SecondsToLive = (long)timeToLive.TotalSeconds;

			DateUpdate = DateTimeOffset.UtcNow;
			DateToLive = DateUpdate.AddSeconds(SecondsToLive);

			TimeToLive = Convert.ToInt32(SecondsToLive);
		}
	}
}
