/*
 * Grid column header captions, each prefixed GridHeader_ and compiled into callers as a constant.
 */
using System;

namespace LorlaRa.Shared.Localization.Repositories;

public static class GridHeadersRepository {

    public const String GridHeader_Name = "Name";     
    public const String GridHeader_Date = "Date";    
    public const String GridHeader_Email = "Email"; 
    public const String GridHeader_EmailTo = "Email To"; 
    public const String GridHeader_Status = "Status";     
    public const String GridHeader_Actions = "Actions";         


}
