/*
 * Five activity type names as string constants; each value is the member name in Pascal case
 * without underscores.
 */
namespace Cydaria.Cobalt.App.Models.Activities
{
    public static class ActivityTypes
    {
        public const string DATA_CAPTURE = "DataCapture";
        public const string INSPECTION = "Inspection";
        public const string MONITORING = "Monitoring";
        public const string APPROVAL = "Approval";
        public const string ARCHIVE = "Archive";
    }
}
