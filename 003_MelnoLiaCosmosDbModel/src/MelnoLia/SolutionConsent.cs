/*
 * Keeps when each consent was given; every date is nullable, so the empty instance PtAccount
 * starts with records none.
 */
using System;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
	public class SolutionConsent
	{
		public DateTimeOffset? ConsentTermsAndConditionsDate { get; set; }
		public DateTimeOffset? ConsentPrivacyPolicyDate { get; set; }
		public DateTimeOffset? ConsentSoftwareLicenseDate { get; set; }
		public DateTimeOffset? ConsentPersonalDataProcessingDate { get; set; }
		public DateTimeOffset? NewsletterAcceptationDate { get; set; }

	}
}
