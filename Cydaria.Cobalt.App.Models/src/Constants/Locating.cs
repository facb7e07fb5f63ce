/*
 * Label strings for locating steps. They cover asset, slope, item and location prompts, and start,
 * mid, end and intermediate variants, each with an IAM-IS and a slope geometry form.
 * Initial-details and link-locations labels complete the set.
 */
namespace Cydaria.Cobalt.App.Models.Constants
{
    public static class Locating
    {
        public const string LOCATE_ASSET = "Locate asset";
        /// <summary>
        /// These end in GA_, INV_ or CON_ with no space, so text appended runs straight on.
        /// </summary>
        public const string LOCATE_SLOPE = "Locate slope geometry on GA_";
        public const string LOCATE_INVENTORY_ITEM = "Locate inventory item on GA_";
        public const string LOCATE_CONDITION_ITEM = "Locate condition item on GA_";
        public const string LOCATE_CONDITION_ITEM_ON_ITEM = "Locate condition item on INV_";

        public const string LOCATE_LOCATION_INVENTORY_ITEM = "Locate location on INV_";

        public const string LOCATE_LOCATION_CONDITION_ITEM = "Locate location on CON_";

        //for diagnostics
        public const string INITIAL_DETAILS = "Initial details";
        public const string START_LOCATION = "Start location";
        public const string START_LOCATION_IAMS = "Start location IAM-IS";
        /// <summary>
        /// The slope labels keep a trailing space in the value, so an exact comparison with "Start
        /// slope geometry" fails.
        /// </summary>
        public const string START_SLOPE = "Start slope geometry ";
        public const string MID_LOCATION = "Mid location";
        public const string MID_LOCATION_IAMS = "Mid location IAM-IS";
        public const string MID_SLOPE = "Mid slope geometry ";
        public const string END_LOCATION = "End location";
        public const string END_LOCATION_IAMS = "End location IAM-IS";
        public const string END_SLOPE = "End slope geometry ";
        public const string INTERMEDIATE_LOCATION = "Intermediate location";
        public const string INTERMEDIATE_LOCATION_IAMS = "Intermediate location IAM-IS";
        public const string INTERMEDIATE_SLOPE = "Intermediate slope geometry ";

        public const string LINK_LOCATIONS = "Link locations";
    }
}
