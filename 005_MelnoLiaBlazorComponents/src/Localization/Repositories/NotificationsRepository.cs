namespace MelnoLia.BlazorComponents.Localization.Repositories
{
	/// <summary>
	/// English notification titles and details, paired as Title and Details or Detail members.
	/// </summary>
	public static class NotificationsRepository
	{
        #region Common

        //EXCEPTION
        /// <summary>
        /// Unexpeted error
        /// </summary>
        public const string UnexpectedExceptionTitle = "Unexpected error";
        /// <summary>
        /// An unexpected error has occurred.  Please try again or contact your administrator.
        /// </summary>
        public const string UnexpectedExceptionDetails = "An unexpected error has occurred.  Please try again or contact your administrator.";
        /// <summary>
        /// Modification error
        /// </summary>
        public const string DbConcurrencyTitle = "Modification error";
        /// <summary>
        /// The item has been modified in the meantime. Refresh the item to see its current state.
        /// </summary>
        public const string DbConcurrencyDetails = "The item has been modified in the meantime. Refresh the item to see its current state.";

        //UPDATE
        /// <summary>
        /// Saved
        /// </summary>
        public const string ModifySuccessTitle = "Saved";
        /// <summary>
        /// Changes have been saved
        /// </summary>
        public const string ModifySuccessDetails = "Changes have been saved";

        /// <summary>
        /// Saved error
        /// </summary>
        public const string ModifyErrorTitle = "Saved error";
        /// <summary>
        /// Changes has not been saved
        /// </summary>
        public const string ModifyErrorDetails = "Changes has not been saved";

        /// <summary>
        /// Validation
        /// </summary>
        public const string ValidationErrorTitle = "Validation";
        /// <summary>
        /// Some of the fields were not filled in correctly or are missing. Review all settings and pay attention to the orange warnings under the fields.
        /// </summary>
        public const string ValidationErrorDetails = "Some of the fields were not filled in correctly or are missing. Review all settings and pay attention to the orange warnings under the fields.";

        /// <summary>
        /// Success
        /// </summary>
        public const string SuccessTitle = "Success";

        /// <summary>
        /// Text length validation error
        /// </summary>
        public const string MinCharactersTitle = "Text length validation error";
        /// <summary>
        /// Minimum {0} characters required.
        /// </summary>
        public const string MinCharactersDetails = "Minimum {0} characters required."; 

        //ADD
        /// <summary>
        /// Added
        /// </summary>
        public const string AddSuccessTitle = "Added";
        /// <summary>
        /// New record have been added
        /// </summary>
        public const string AddSuccessDetail = "New record have been added";

        //CHANGE PASSWORD
        /// <summary>
        /// Success
        /// </summary>
        public const string ChangePasswordSuccessTitle = "Success";
        /// <summary>
        /// Your password has been changed.
        /// </summary>
        public const string ChangePasswordSuccessDetails = "Your password has been changed.";

        //DELETE
        /// <summary>
        /// Deleted
        /// </summary>
        public const string DeleteSuccessTitle = "Deleted";
        /// <summary>
        /// The record has been deleted
        /// </summary>
        public const string DeleteSuccessDetail = "The record has been deleted";
        #endregion
    }
}
