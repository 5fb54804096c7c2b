/*
 * The work a ScheduledJob runs once JobScheduler.update finds it due.
 */
namespace Synchronization
{
	public delegate void JobCallback();
}
