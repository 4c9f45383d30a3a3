/*
 * Notification texts, mostly in pairs of a Title and a Details or Detail constant for one event:
 * unexpected error, concurrency conflict, save success or failure, validation, add, delete and
 * password change. As const strings, their values are embedded in callers at build time.
 */
using System;

namespace LorlaRa.Shared.Localization.Repositories;

public static class NotificationsRepository {

    public const String UnexpectedExceptionTitle = "Unexpected error";     
    public const String UnexpectedExceptionDetails = "An unexpected error occurred. Please try again or contact your administrator.";     

    public const String DbConcurrencyTitle = "Modification error";     
    public const String DbConcurrencyDetails = "The item has been modified in the meantime. Refresh the window to see its current state.";     

    public const String ModifySuccessTitle = "Saved";          
    public const String ModifySuccessDetails = "Changes have been saved";          

    public const String ModifyErrorTitle = "Saved error";     
    public const String ModifyErrorDetails = "Changes has not been saved";     
    public const String ValidationErrorTitle = "Validation";     
    public const String ValidationErrorDetails = "There are validation errors in the marked fields.";

    /// <summary>
    /// These two are single messages with no title pair, and they use the lowercase string alias,
    /// which is the same type as String.
    /// </summary>
    public const string ShopUnderConstruction = "Shop is Under Construction state";
    public const string ShopPreviewMode = "Shop is in Preview mode";
    
  /// <summary>
  /// SuccessTitle and ChangePasswordSuccessTitle hold the same text but are separate constants.
  /// </summary>
  public const String SuccessTitle = "Success";                                                                                
  public const String MinCharactersTitle = "Text length validation error";                               
  /// <summary>
  /// Contains the placeholder {0}, so it must go through string.Format with the minimum length; for
  /// example 3 gives "Minimum 3 characters required.", and unformatted text shows the braces
  /// literally.
  /// </summary>
  public const String MinCharactersDetails = "Minimum {0} characters required.";                        

  public const String AddSuccessTitle            = "Added";                                          
  public const String AddSuccessDetail            = "New record have been added";                                          
  public const String ChangePasswordSuccessTitle = "Success";                                        
  public const String ChangePasswordSuccessDetails = "Your password has been changed.";              
  public const String DeleteSuccessTitle = "Deleted";
  public const String DeleteSuccessDetail = "The record has been deleted";


}
