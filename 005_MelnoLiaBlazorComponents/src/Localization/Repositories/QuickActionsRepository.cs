namespace MelnoLia.BlazorComponents.Localization.Repositories
{
	/// <summary>
	/// Captions for row quick-action menus, kept apart from button captions though some texts
	/// match.
	/// </summary>
	public static class QuickActionsRepository
	{
		/// <summary>
		/// Edit
		/// </summary>
		public const string Edit = "Edit";
		/// <summary>
		/// Delete
		/// </summary>
		public const string Delete = "Delete";
		/// <summary>
		/// Duplicate
		/// </summary>
		public const string Duplicate = "Duplicate";
		/// <summary>
		/// Cancel
		/// </summary>
		public const string Cancel = "Cancel";
		/// <summary>
		/// Resend
		/// </summary>
		public const string Resend = "Resend";
		/// <summary>
		/// Details
		/// </summary>
		public const string Details = "Details";
		/// <summary>
		/// Select
		/// </summary>
		public const string Select = "Select";
		/// <summary>
		/// More
		/// </summary>
		public const string More = "More";
		/// <summary>
		/// Expand all
		/// </summary>
		public const string ExpandAll = "Expand all";
		/// <summary>
		/// Collapse all
		/// </summary>
		public const string CollapseAll = "Collapse all";
	}
}
