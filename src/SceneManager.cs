/*
 * Keeps one static T per closed generic type, set by InstanceAssign and cleared by
 * InstanceRelease; both pause the editor and throw on mismatch.
 */
using UnityEngine;

public class SceneManager<T> : MonoBehaviour where T : MonoBehaviour {

	static T instance;
	public SceneManager()
	{
	}

	/// <summary>
	/// シングルトンオブジェクトにアクセスする為のプロパティ
	/// </summary>
	public static T Instance
	{
		get { return instance; }
	}

    public void InstanceAssign(T self)
	{
		if ( null != instance ) // 別のインスタンスが先に割り込んでいる場合は警告を出す
		{
			Debug.Break();
			throw new MissingReferenceException();
		}
		instance = self;
	}

	public void InstanceRelease(T self)
	{
		// Release must come from the registered object itself.
		if ( instance != self ) // 別のインスタンスが先に割り込んでいる場合は警告を出す
		{
			Debug.Break();
			throw new MissingReferenceException();
		}
        instance = null;
	}
}
