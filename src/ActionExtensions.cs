using System;

public static class ActionExtensions
{
	/// <summary>
	/// Raises the event only when it has listeners.
	/// </summary>
	public static void fire(this Action<bool> action, bool value)
	{
		if(action != null)
		{
			action(value);
		}
	}
}
