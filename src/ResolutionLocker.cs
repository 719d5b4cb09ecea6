using UnityEngine;

/// <summary>
/// Keeps the design width in view: screens narrower than the design aspect get a larger
/// orthographic size.
/// </summary>
public class ResolutionLocker : MonoBehaviour
{
	public float designWidth = 720f;
	public float designHeight = 1280f;

	public void Refresh()
	{
		Camera.main.orthographicSize = Mathf.Max(1f, (designWidth / designHeight) / Camera.main.aspect);
	}
}
