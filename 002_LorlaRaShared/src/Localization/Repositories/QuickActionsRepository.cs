/*
 * Captions for quick action entries. Edit, Delete, Cancel, Resend and Select repeat texts in
 * ButtonRepository but are separate constants, so changing one does not change the other.
 */
using System;

namespace LorlaRa.Shared.Localization.Repositories;

public static class QuickActionsRepository {

    public const String Edit = "Edit";     
    public const String Delete = "Delete"; 
    public const String Duplicate = "Duplicate"; 
    public const String Cancel = "Cancel"; 
    public const String Resend = "Resend"; 
    public const String Details = "Details";             
    public const String Select = "Select"; 
    public const String More = "More"; 
    public const String ExpandAll = "Expand all"; 
    public const String CollapseAll = "Collapse all"; 

}
