/*
 * Two image variants with explicit values 1 and 2, so the default value 0 is not a defined member.
 */
namespace Cydaria.Cobalt.SDK.Models.Files
{
    public enum ImageVersion
    {
        Preview = 1,
        Thumbnail = 2
    }
}
