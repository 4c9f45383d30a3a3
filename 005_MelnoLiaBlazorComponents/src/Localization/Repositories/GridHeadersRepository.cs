namespace MelnoLia.BlazorComponents.Localization.Repositories
{
	/// <summary>
	/// English grid header texts; values are compile-time constants, so callers in other assemblies
	/// keep the old text until rebuilt.
	/// </summary>
	public static class GridHeadersRepository
	{
		#region Common

		/// <summary>
		/// Name
		/// </summary>
		public const string GridHeader_Name = "Name";
		/// <summary>
		/// Date
		/// </summary>
		public const string GridHeader_Date = "Date";
		/// <summary>
		/// E-mail
		/// </summary>
		public const string GridHeader_Email = "Email";
		/// <summary>
		/// Email to
		/// </summary>
		public const string GridHeader_EmailTo = "Email to";
		/// <summary>
		/// Status
		/// </summary>
		public const string GridHeader_Status = "State";
		/// <summary>
		/// Actions
		/// </summary>
		public const string GridHeader_Actions = "Actions";

		#endregion
	}
}
