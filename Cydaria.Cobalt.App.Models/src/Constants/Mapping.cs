/*
 * Shared map settings: the address of the base map tile service, a short tag and a display name
 * for each layer, the attribute field names read from those layers, and the colours and numeric
 * limits used when drawing. Tags and names pair up by prefix, for example IAMS_LAYER_TAG with
 * IAMS_LAYER_NAME, but BASE and AERIAL_PHOTOGRAPHY have a tag and no display name.
 */
using System;

namespace Cydaria.Cobalt.App.Models.Constants
{
    public static class Mapping
    {
        /// <summary>
        /// Map service endpoint for the open background base map tiles.
        /// </summary>
        public const string URI_BASEMAP_OSOPENBACKGROUND = "https://tiles.arcgis.com/tiles/qHLhLQrcvEnxjtPr/arcgis/rest/services/OS_Open_Background_2/MapServer";

        public const string BASE_LAYER_TAG = "BASE";
        public const string AERIAL_PHOTOGRAPHY_LAYER_TAG = "AERIAL_PHOTOGRAPHY";
        public const string IAMS_LAYER_TAG = "IAM-IS";
        public const string OS_LAYER_TAG = "OS";
        public const string MARKER_POSTS_LAYER_TAG = "MARKER_POSTS";
        public const string OS_LINES_LAYER_TAG = "OS_LINES";
        public const string OS_AREAS_LAYER_TAG = "OS_AREAS";
        public const string BGS_SUPER_LAYER_TAG = "BGS_SUPER";
        public const string BGS_BEDROCK_LAYER_TAG = "BGS_BEDROCK";
        public const string ASSETS_LAYER_TAG = "ASSETS";

        public const string IAMS_LAYER_NAME = "Maintenance sections";
        public const string OS_LAYER_NAME = "Road links";
        public const string MARKER_POSTS_LAYER_NAME = "Marker posts";
        public const string OS_LINES_LAYER_NAME = "OS lines";
        public const string OS_AREAS_LAYER_NAME = "OS areas";
        public const string BGS_SUPER_LAYER_NAME = "BGS 50k superficial";
        public const string BGS_BEDROCK_LAYER_NAME = "BGS 50k bedrock";
        public const string ASSETS_LAYER_NAME = "Assets by type";

        /// <summary>
        /// Attribute names are plain strings and must match the layer's field names exactly, or the
        /// lookup finds nothing.
        /// </summary>
        public const string BGS_LAYER_ATTRIBUTE_PRIMARY = "lex_rcs_d";
        public const string BGS_LAYER_ATTRIBUTE_SECONDARY = "lex_d";
        public const string OS_LAYER_ATTRIBUTE = "toid";
        public const string IAMS_LAYER_ROAD_ATTRIBUTE = "road";
        public const string IAMS_LAYER_SEGMENT_ATTRIBUTE = "networksegmentiams";
        public const string IAMS_LAYER_DESCRIPTION_ATTRIBUTE = "description";
        public const string MARKER_POST_LAYER_ROAD_ATTRIBUTE = "road_num";
        public const string MARKER_POST_LAYER_NAME_ATTRIBUTE = "name";

        /// <summary>
        /// These colour and size values are static fields rather than constants, so they can be
        /// reassigned at runtime and every reader then sees the change.
        /// </summary>
        public static System.Drawing.Color BASE_MAP_BACKGROUND_COLOR = System.Drawing.Color.Black;
        public static System.Drawing.Color GRID_LINE_COLOR = System.Drawing.Color.LightGray;
        public static float GRID_LINE_WIDTH = 0.5f;
        /// <summary>
        /// FromArgb takes alpha first, so 255 makes each of these colours fully opaque; the last
        /// three numbers are red, green and blue.
        /// </summary>
        public static System.Drawing.Color LIGHT_GREEN_COLOR = System.Drawing.Color.FromArgb(255, 102, 255, 51);
        public static System.Drawing.Color SELECTED_OBJECT_COLOR = System.Drawing.Color.FromArgb(255, 198, 10, 162);
        public static System.Drawing.Color ASSETS_COLOR = System.Drawing.Color.FromArgb(255, 255, 204, 255);
        public static System.Drawing.Color INVENTORY_ITEMS_COLOR = System.Drawing.Color.FromArgb(255, 0, 176, 240);
        public static System.Drawing.Color INVENTORY_SETS_COLOR = System.Drawing.Color.FromArgb(255, 16, 224, 224);
        public static System.Drawing.Color CONDITION_ITEMS_COLOR = System.Drawing.Color.FromArgb(255, 251, 163, 5);
        public static System.Drawing.Color CONDITION_SETS_COLOR = System.Drawing.Color.FromArgb(255, 255, 255, 0);
        /// <summary>
        /// Math.Pow returns the double 1e8, which casts to the int 100,000,000, so the limit is
        /// 300,000,000 and still fits in an int.
        /// </summary>
        public static int AREA_LIMIT = 3 * (int)Math.Pow(10, 8);
    }
}
