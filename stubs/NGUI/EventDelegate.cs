// Stand-in for NGUI's EventDelegate: a callback kept in lists such as UITweener.onFinished.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback callback;

	public EventDelegate(Callback callback)
	{
		this.callback = callback;
	}

	// Replaces the whole list with this one callback.
	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		list.Add(new EventDelegate(callback));
	}

	// Adds the callback unless the list has it already.
	public static void Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate del in list)
		{
			if (del.callback == callback)
				return;
		}
		list.Add(new EventDelegate(callback));
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].callback == callback)
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	// Runs over a copy, since a callback may change the list.
	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate del in new List<EventDelegate>(list))
			del.callback();
	}
}
