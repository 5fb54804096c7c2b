/*
 * Declares a callback type that takes no arguments and returns nothing.
 */
namespace App.Settings
{
	public delegate void TweenFinishedCallback();
}
