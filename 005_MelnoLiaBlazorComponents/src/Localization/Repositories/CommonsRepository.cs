namespace MelnoLia.BlazorComponents.Localization.Repositories
{
	/// <summary>
	/// Shared English texts for lists and filters.
	/// </summary>
	public static class CommonsRepository
	{
		#region Common

		/// <summary>
		/// All
		/// </summary>
		public const string CheckBoxTriState = "All";

		/// <summary>
        /// All
        /// </summary>
		public const string AllText = "All";

		/// <summary>
		/// No data to display!
		/// </summary>
		public const string EmptyListInfo = "No data to display!";
		#endregion
	}
}
