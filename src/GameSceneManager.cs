/*
 * Keeps one persistent manager that loads scenes, remembers a root canvas for the active scene,
 * and sends Escape key presses to the newest valid registered callback. OnRuntimeMethodLoad
 * creates the instance and the callback list before any other member can use them. Start,
 * OnLevelWasLoaded and the end of the loading coroutine all go through sceneLoaded(int), which
 * ignores its argument and searches the active scene for the canvas. LoadSceneWithLoading shows a
 * loading scene, loads the target scene additively while reporting progress to
 * LoadingSceneManager, and keeps IsLoading true for that whole run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Linq;
using DG.Tweening;

public class GameSceneManager : SingletonBehaviour<GameSceneManager>
{
	Canvas rootCanvas;

	/// <summary>
	/// Only the loading coroutine sets this; LoadScene and LoadSceneAdditive leave it unchanged.
	/// </summary>
	bool isLoading;

	[SerializeField]
	readonly string loadingSceneName = "LoadingScene";

	/// <summary>
	/// Escape event callback list
	/// </summary>
	List<KeyValuePair<GameObject, Action>> escapeEventCallbackList;

	public bool IsLoading { get { return this.isLoading; } }

	/// <summary>
	/// The escape list is created here, so Update, AddEscapeEvent and RemoveEscapeEvent depend on
	/// this having run first or they would dereference a null list.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1126:PrefixCallsCorrectly", Justification = "Fixed phrase.")]
	[RuntimeInitializeOnLoadMethod]
	static void OnRuntimeMethodLoad()
	{
		// インスタンス生成
		SingletonBehaviour<GameSceneManager>.LoadInstance();
		
		// 初期化
		SingletonBehaviour<GameSceneManager>.Instance.escapeEventCallbackList = new List<KeyValuePair<GameObject, Action>>();
	}

	/// <summary>
	/// Covers the scene that is already active when the manager starts; later scenes are handled by
	/// OnLevelWasLoaded or the loading coroutine.
	/// </summary>
	void Start()
	{
		// 初回シーンのセットアップ処理とキャンバスの検索処理を呼び出し
		SingletonBehaviour<GameSceneManager>.Instance.sceneLoaded(SceneManager.GetActiveScene().buildIndex);
		
		// 永続化
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Walks from the newest entry back, so the most recently registered object gets the
			// key; entries that are destroyed, inactive or missing a callback are skipped but stay
			// in the list.
			for (int i = escapeEventCallbackList.Count - 1; i >= 0; i--)
			{
				KeyValuePair<GameObject, Action> item = escapeEventCallbackList[i];
				
				// キャンバス、コールバックの妥当性チェック
				if (item.Key == null || !item.Key.IsCorrectType() || item.Key.activeSelf == false || item.Value == null || !item.Value.IsCorrectType())
				{
					// activeSelf checks only the object's own flag, so an entry under an inactive
					// parent can still be chosen.
					continue;
				}
				
				// コールバックを実行し、処理を抜ける
				item.Value();
				// At most one callback runs per press; for example, with entries A then B and B
				// inactive, only A runs.
				break;
			}
		}
	}

	/// <summary>
	/// loadMode is not read; the result depends only on the scene and the canvases found.
	/// </summary>
	void sceneLoaded(Scene scene, LoadSceneMode loadMode)
	{
		Debug.Log("sceneLoaded (scene : " + scene + ")");
		// シーン内のキャンバスを探す
		var sceneCanvas = FindObjectsOfType<Canvas>();

		// Fallback when no canvas passes the checks below: the first canvas found in any loaded
		// scene, or null when none exist.
		var firstCanvas = sceneCanvas.FirstOrDefault();
		for ( int index = 0 ; index < sceneCanvas.Length; ++index)
		{
			if ( sceneCanvas [ index ].gameObject.scene != scene)
			{
				continue;
			}
			
			if ( sceneCanvas [ index ].transform.parent != null)
			{
				continue ;
			}
			
			// A canvas with a CanvasGroup qualifies only when its alpha is exactly 1, so a
			// half-faded root canvas is passed over.
			if ( sceneCanvas [ index ].GetComponent<CanvasGroup> () != null && sceneCanvas [ index ].GetComponent<CanvasGroup> (). alpha != 1.0f )
			{
				continue;
			}
			
			firstCanvas = sceneCanvas [ index ];
			break;
		}

		rootCanvas = firstCanvas; 
	}

	void sceneLoaded(int level)
	{
		Debug.Log("sceneLoaded (level : " + level + ")");
		// The level number is used only for the log; the search always targets whatever scene is
		// active now.
		sceneLoaded(SceneManager.GetActiveScene(), LoadSceneMode.Single);  // 本来の値は無視してSingleで呼び出してるのでわるしからず
	}

	/// <summary>
	/// Unity message sent after a level loads; it reruns the canvas search for the active scene.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		Debug.Log("OnLevelWasLoaded (level : " + level + ")");
		sceneLoaded(level);
	}

	public Canvas GetRootCanvas()
	{
		return this.rootCanvas;
	}

	/// <summary>
	/// 同期シーンロード
	/// </summary>
	/// <param name="sceneName">Scene name.</param>
	public void LoadScene(string sceneName)
	{
		// Single mode unloads the current scenes; this object survives because Start marked it
		// DontDestroyOnLoad.
		SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
	}

	/// <summary>
	/// 加算式同期シーンロード
	/// </summary>
	/// <param name="sceneName">Scene name.</param>
	public void LoadSceneAdditive(string sceneName)
	{
		SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
	}

	/// <summary>
	/// 非同期シーンロード
	/// </summary>
	/// <param name="sceneName">Scene name.</param>
	public void LoadSceneWithLoading(string sceneName, IEnumerator callback = null)
	{
		UnityEngine.Debug.LogWarning("!!!LoadSceneWithLoading!!!");
		// The coroutine runs on this persistent object, so it keeps running after the Single load
		// of the loading scene replaces everything else.
		StartCoroutine(loadSceneAsync(sceneName,callback));
	}

	/// <summary>
	/// Loads the scene async.
	/// </summary>
	/// <returns>The scene async.</returns>
	/// <param name="sceneName">Scene name.</param>
	IEnumerator loadSceneAsync(string sceneName,IEnumerator callback) 
	{
		// IsLoading stays true from here until the loading scene is unloaded at the end.
		isLoading = true;
		SceneManager.LoadScene(loadingSceneName, LoadSceneMode.Single); 
		// LoadScene takes effect on the next frame, so the loading scene's root objects are read
		// only after this yield.
		yield return null;
		var loadingScene = SceneManager.GetSceneByName(loadingSceneName);
		
		// Hide all rendering except LoadingScene's camera
		foreach (var rootObject in loadingScene.GetRootGameObjects())
		{
			foreach (var rendererObject in rootObject.GetComponentsInChildren<Camera>())
			{
				// Turns on every camera found under the loading scene's roots.
				rendererObject.enabled = true;
			}
		}
		Camera.main.transform.position = new Vector3(32767, 32767);
		yield return null;

		// While the load is running, progress reaches at most 0.9; dividing by 0.9 maps 0.45 to
		// 0.5 and 0.9 to 1.0, and values above 0.9 are clamped by SetLoadingProgress.
		var async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
		while ( ! async.isDone ) 
		{ 
			// Convert to 0.0f ~ 1.0f
			SceneManager<LoadingSceneManager>.Instance.SetLoadingProgress(async.progress / 0.9f);
			yield return null;
		}
		yield return async;
		// final progressbar set 100%
		SceneManager<LoadingSceneManager>.Instance.SetLoadingProgress(1f);
		
		var loadedScene = SceneManager.GetSceneByName(sceneName);
		
		// Hide all rendering in GameScene, until all coroutines are finished.
		Dictionary<Behaviour,bool> renderers = new Dictionary<Behaviour, bool>();
		// Each camera and canvas in the new scene is switched off and its prior state recorded, so
		// the callback can prepare the scene unseen; GetComponentsInChildren skips inactive
		// objects, so those are not recorded.
		foreach(var rootObject in loadedScene.GetRootGameObjects())
		{
			foreach(var rendererObject in rootObject.GetComponentsInChildren<Camera>())
			{
				renderers[rendererObject] = rendererObject.enabled;
				rendererObject.enabled = false;
			}
			foreach(var rendererObject in rootObject.GetComponentsInChildren<Canvas>())
			{
				renderers[rendererObject] = rendererObject.enabled;
				rendererObject.enabled = false;
			}
		}
		if (callback != null)
		{
			// Yielding an IEnumerator runs it as a nested coroutine and waits until it finishes.
			yield return callback;
		}
		yield return null;
		yield return null;
		
		// Restores each recorded enabled state rather than enabling everything, so components that
		// started disabled stay off.
		foreach(var rendererInfo in renderers)
		{
			rendererInfo.Key.enabled = rendererInfo.Value;
		}
		yield return null;

		// Switch active scene
		SceneManager.SetActiveScene(loadedScene);
		// Must follow SetActiveScene, because the canvas search looks only at the active scene.
		sceneLoaded(loadedScene.buildIndex);
		// Unload LoadingScene
		SceneManager.UnloadScene(loadingSceneName);
		isLoading = false;
	}

	/// <summary>
	/// EscapeキーとのActionコールバックリストに追加
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="callback">Callback.</param>
	public static void AddEscapeEvent(GameObject target, Action callback)
	{
		// 既に登録済みの場合は削除する
		RemoveEscapeEvent(target);
		// The earlier RemoveEscapeEvent keeps one entry per target, so adding again moves that
		// target to the end, where Update checks first.
		SingletonBehaviour<GameSceneManager>.Instance.escapeEventCallbackList.Add(new KeyValuePair<GameObject, Action>(target, callback));
	}

	/// <summary>
	/// EscapeキーとのActionコールバックリストから削除
	/// </summary>
	/// <param name="target">Target.</param>
	public static void RemoveEscapeEvent(GameObject target)
	{
		// Removes only the last matching entry; with Unity's overloaded ==, a null target also
		// matches an entry whose object has been destroyed.
		for (int i = SingletonBehaviour<GameSceneManager>.Instance.escapeEventCallbackList.Count - 1; i >= 0; i--)
		{
			if (SingletonBehaviour<GameSceneManager>.Instance.escapeEventCallbackList[i].Key == target)
			{
				// 削除して処理終了
				SingletonBehaviour<GameSceneManager>.Instance.escapeEventCallbackList.RemoveAt(i);
				break;
			}
		}
	}
}
