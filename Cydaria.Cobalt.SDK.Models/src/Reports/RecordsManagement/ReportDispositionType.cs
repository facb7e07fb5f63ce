/*
 * Enumerates the proposed disposition types for reports, numbered from 1 to 3.
 */
namespace Cydaria.Cobalt.SDK.Models.Reports.RecordsManagement
{
	public enum ReportDispositionType
	{
		MigrationProposed = 1,
		TransferProposed = 2,
		DestructionProposed = 3,
	}
}
