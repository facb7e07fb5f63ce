/*
 * Values follow declaration order from Preliminary at 0 to Validated at 17, so reordering
 * renumbers them; Preliminary is the default.
 */
namespace Cydaria.Cobalt.App.Models.Picklists
{
    public enum Statuses
    {
        Preliminary,
        Approved,
        Archived,
        Proposed,
        Draft,
        Active,
        Entered,
        Default,
        IN_PROGRESS,
        Open,
        Saved,
        Rejected,
        RequiresRecalculation,
        ServiceAvailable,
        Started,
        Submitted,
        TO_BE_VERIFIED,
        Validated
    }
}
