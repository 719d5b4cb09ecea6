/// <summary>
/// A full-screen UI page that GameLogic shows and hides.
/// </summary>
public interface IScreens
{
	int ScreenIndex();
	bool InTransition();
	bool OutTransition();
	bool IsActive();
	void Show();
	void Hide();
	void HideFirst();
}
