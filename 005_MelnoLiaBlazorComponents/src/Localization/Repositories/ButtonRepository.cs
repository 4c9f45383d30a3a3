namespace MelnoLia.BlazorComponents.Localization.Repositories
{
    /// <summary>
    /// English button captions; summaries in capitals do not mean the values are uppercase.
    /// </summary>
    public static class ButtonRepository
    {
        #region Common
        /// <summary>
        /// OK
        /// </summary>
        public const string Ok = "OK";
        /// <summary>
        /// Refresh
        /// </summary>
        public const string Refresh = "Refresh";
        /// <summary>
        /// Refreshing...
        /// </summary>
        public const string RefreshBusy = "Refreshing...";
        /// <summary>
        /// Apply
        /// </summary>
        public const string Apply = "Apply";
        /// <summary>
        /// Applying...
        /// </summary>
        public const string ApplyBusy = "Applying...";
        /// <summary>
        /// Browse
        /// </summary>
        public const string Browse = "Browse";
        /// <summary>
        /// Apply changes
        /// </summary>
        public const string ApplyChanges = "Apply changes"; 
        /// <summary>
        /// CONFIRM
        /// </summary>
        public const string Confirm = "Confirm";
        /// <summary>
        /// EDIT
        /// </summary>
        public const string Edit = "Edit";
        /// <summary>
        /// ADD
        /// </summary>
        public const string Add = "Add";
        /// <summary>
        /// CANCEL
        /// </summary>
        public const string Cancel = "Cancel";
        /// <summary>
        /// COPY
        /// </summary>
        public const string Copy = "Copy";
        /// <summary>
        /// RESEND
        /// </summary>
        public const string Resend = "Resend";
        /// <summary>
        /// PREVIEW
        /// </summary>
        public const string Preview = "Preview";
        /// <summary>
        /// SEND
        /// </summary>
        public const string Send = "Send";
        /// <summary>
        /// SELECT
        /// </summary>
        public const string Select = "Select";
        /// <summary>
        /// CHANGE
        /// </summary>
        public const string Change = "Change";
        /// <summary>
        /// DELETE
        /// </summary>
        public const string Delete = "Delete";
        /// <summary>
        /// IMPORT
        /// </summary>
        public const string Import = "Import";
        /// <summary>
        /// UPLOAD
        /// </summary>
        public const string Upload = "Upload";
        /// <summary>
        /// DOWNLOAD
        /// </summary>
        public const string Download = "Download";
        /// <summary>
        /// ADD OPTION
        /// </summary>
        public const string AddOption = "Add option";
        /// <summary>
        /// Search
        /// </summary>
        public const string Search = "Search";
        /// <summary>
        /// Settings
        /// </summary>
        public const string Settings = "Settings";
        #endregion
    }
}
