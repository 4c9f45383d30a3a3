/*
 * No restriction, plus three numbered restriction values, Restrict1 to Restrict3.
 */
namespace LorlaRa.Client.Interfaces;

public enum ViewMode
{
    NoRestriction,
    Restrict1,
    Restrict2,
    Restrict3
}
