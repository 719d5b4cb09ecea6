using UnityEngine;

public class ButtonHelper {
	/// <summary>
	/// if a button is disabled its default alpha color is set
	/// to 0.5. which is bad if the button uses a sprite sheet.
	/// you end up with a transparent button. Unless you call this
	/// function frequent that resets the colors to opaque
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	public static void FixColors (GameObject go) {
		// The object must carry a UIButton.
		UIButton button = go.GetComponent<UIButton>();
		
		// Color is a struct, so each colour is copied, given full alpha and written back. RGB
		// stays unchanged.
		Color c = button.defaultColor;
		c.a = 1;
		button.defaultColor = c;
		
		c = button.disabledColor;
		c.a = 1;
		button.disabledColor = c;
		
		c = button.hover;
		c.a = 1;
		button.hover = c;
		
		c = button.pressed;
		c.a = 1;
		button.pressed = c;
		
	}
}
