/*
 * Shows loading progress on a fill image and makes itself the shared instance while enabled; the
 * loading coroutine calls SetLoadingProgress every frame, and the clamp keeps the fill between 0
 * and 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingSceneManager : SceneManager<LoadingSceneManager>
{
	[SerializeField]
	Image progressMask;
	
	void OnEnable()
	{
		InstanceAssign(this);
		if (progressMask.IsCorrectType())
		{
			progressMask.fillAmount = 0f;
		}
	}
	
	void OnDisable()
	{
		InstanceRelease(this);
	}
	
	public void SetLoadingProgress(float progress)
	{
		if (progressMask.IsCorrectType())
		{
			progressMask.fillAmount = Mathf.Clamp01(progress);
		}
	}
}
