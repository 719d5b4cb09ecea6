// Stand-in for Prime31's EtceteraAndroidManager: the event that reports a pressed alert button.
using System;

namespace Prime31
{
	public static class EtceteraAndroidManager
	{
		public static event Action<string> alertButtonClickedEvent;

		internal static void raiseAlertButtonClicked(string caption)
		{
			if (alertButtonClickedEvent != null)
				alertButtonClickedEvent(caption);
		}

		internal static void Reset()
		{
			alertButtonClickedEvent = null;
		}
	}
}
