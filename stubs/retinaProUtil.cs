// Stand-in for retinaPro's retinaProUtil: the shared instance (set when it wakes) refreshes the
// pixel-perfect size of every widget under an object.
using UnityEngine;

public class retinaProUtil : MonoBehaviour
{
	public static retinaProUtil sharedInstance;

	void Awake()
	{
		sharedInstance = this;
	}

	public void refreshAllWidgetsPixelPerfect(GameObject go)
	{
		foreach (UIWidget widget in go.GetComponentsInChildren<UIWidget>(true))
			widget.MakePixelPerfect();
	}
}
