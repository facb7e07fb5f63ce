/*
 * Two fixed direction names, LEFT and RIGHT, kept as matching string constants.
 */
namespace Cydaria.Cobalt.App.Models.Constants
{
    public class Directions
    {
        public const string LEFT = "LEFT";
        public const string RIGHT = "RIGHT";
    }
}
