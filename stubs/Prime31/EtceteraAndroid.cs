// Stand-in for Prime31's EtceteraAndroid plug-in: the native alerts, review prompts and e-mail
// composer. What a dialog shows is printed; an open alert waits for the host's `alert CAPTION`
// (ClickAlertButton), and the pressed caption comes back through EtceteraAndroidManager on a
// later frame.
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		static string[] openAlertButtons;

		public static void setAlertDialogTheme(int theme)
		{
		}

		public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore)
		{
			Debug.Log("Review prompt (after " + launchesUntilPrompt + " launches, " + hoursUntilFirstPrompt + " h, then every " + hoursBetweenPrompts + " h): " + title + " - " + message);
		}

		public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
		{
			Debug.Log("Review prompt: " + title + " - " + message);
		}

		public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
		{
			Debug.Log("E-mail composer: to " + toAddress + ", subject \"" + subject + "\": " + text);
		}

		public static void showAlert(string title, string message, string positiveButton)
		{
			open(title, message, new string[] { positiveButton });
		}

		public static void showAlert(string title, string message, string positiveButton, string negativeButton)
		{
			open(title, message, new string[] { positiveButton, negativeButton });
		}

		static void open(string title, string message, string[] buttons)
		{
			openAlertButtons = buttons;
			Debug.Log("Alert: " + title + " - " + message + " [" + string.Join("] [", buttons) + "]");
		}

		/// <summary>
		/// Host hook (not the plug-in's API): presses the button with this caption on the open alert.
		/// </summary>
		public static void ClickAlertButton(string caption)
		{
			if (openAlertButtons == null || System.Array.IndexOf(openAlertButtons, caption) < 0)
			{
				Debug.Log("No open alert has the button \"" + caption + "\"");
				return;
			}
			openAlertButtons = null;
			Engine.Later(() => EtceteraAndroidManager.raiseAlertButtonClicked(caption));
		}

		internal static void Reset()
		{
			openAlertButtons = null;
		}
	}
}
