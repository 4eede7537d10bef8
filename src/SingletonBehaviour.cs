using UnityEngine;

/// <summary>
/// Holds the one instance of T, which LoadInstance creates on a new GameObject when none is alive.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour {

	static T instance;

	/// <summary>
	/// シングルトンオブジェクトにアクセスする為のプロパティ
	/// </summary>
	public static T Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// インスタンス生成
	/// </summary>
	public static void LoadInstance()
	{
		if ( null == instance )
		{
			instance = new GameObject(typeof(T).Name).AddComponent<T>();
		}
	}
}
