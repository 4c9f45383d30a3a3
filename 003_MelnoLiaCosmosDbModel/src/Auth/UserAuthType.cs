/*
 * Lists what a UserAuth record is for; Action fields store these values as names.
 */
namespace MelnoLia.CosmosDb.Model.Auth
{
	public enum UserAuthType
	{
		PasswordReset = 00,
		AutoLogin = 1,
		AccessLngService = 2,
	}
}
