/*
 * Enumerates sync actions numbered 1 to 5, with Unknown as 0, the enum's default value.
 */
namespace Cydaria.Cobalt.SDK.Models.Sync
{
	public enum SyncAction
	{
		Create = 1,
		Update = 2,
		Confirm = 3,
		Ignore = 4,
		Delete = 5,
		Unknown = 0,
	}
}
