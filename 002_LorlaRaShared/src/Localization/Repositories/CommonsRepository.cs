/*
 * General UI texts. CheckBoxTriState and AllText share the same value but are separate constants,
 * so each can change alone.
 */
using System;

namespace LorlaRa.Shared.Localization.Repositories;

public static class CommonsRepository {

    public const String CheckBoxTriState = "All";

    public const String AllText = "All";     
    public const String EmptyListInfo = "No data to display!";     
    public const String Enabled = "Enabled";     
    public const String Disabled = "Disabled";             


}
