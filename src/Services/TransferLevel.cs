/*
 * Three transfer scopes, numbered Plan 0, Zone 1, Task 2.
 */
namespace Zalroren.Services;

public enum TransferLevel
{
	Plan,
	Zone,
	Task
}
