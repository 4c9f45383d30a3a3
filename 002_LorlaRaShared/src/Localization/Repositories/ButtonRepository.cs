/*
 * English button captions held as compile-time constants. Because they are const, every
 * referencing assembly embeds the values when it is built, so a changed caption only appears after
 * the callers are rebuilt. Refresh and Apply each have a Busy variant in the -ing form that ends
 * with three dots.
 */
using System;

namespace LorlaRa.Shared.Localization.Repositories;

public static class ButtonRepository {

    public const String Ok = "OK";
    public const String Refresh = "Refresh";     
    public const String RefreshBusy = "Refreshing...";     
    public const String Apply = "Apply";     
    public const String ApplyBusy = "Applying...";         
    public const String Browse = "Browse";         
    public const String ApplyChanges = "Apply changes";   
    public const String Confirm = "Confirm";     
    public const String Edit = "Edit"; 
    public const String Add = "Add";
    public const String Cancel = "Cancel";
    public const String Retry = "Retry";
    public const String Copy = "Copy";
    public const String Resend = "Resend";
    public const String Preview = "Preview";
    public const String Send = "Send";
    public const String Select = "Select";
    public const String Change = "Change";
        
    public const String Delete = "Delete";

    public const String Import = "Import";
    public const String Upload = "Upload";
    public const String Download = "Download";

}
