/*
 * A parameterless void callback, held for path completion and size changes.
 */
namespace Synchronization
{
	public delegate void ActionCallback();
}
