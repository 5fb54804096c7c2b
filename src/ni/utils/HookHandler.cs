/*
 * A callback that takes no arguments and returns nothing.
 */
namespace ni.utils
{
	public delegate void HookHandler();
}
