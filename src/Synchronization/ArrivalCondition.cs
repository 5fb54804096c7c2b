/*
 * A parameterless test; PathFollowerComponent keeps one as its arrival predicate.
 */
namespace Synchronization
{
	public delegate bool ArrivalCondition();
}
