/*
 * A ScriptableObject asset that holds the menu root prefab plus a base layer and a lock layer. All
 * three are serialized and read-only from code, and the layers stay -1 until set on the asset.
 */
namespace Galnovo
{
public class NGUIAsset : UnityEngine.ScriptableObject {
    [UnityEngine.SerializeField]
    UnityEngine.GameObject m_RootPrefab = null;

	[UnityEngine.SerializeField]
	int m_baseLayer = -1;

	[UnityEngine.SerializeField]
	int m_lockLayer = -1;

	public UnityEngine.GameObject RootPrefab {
		get { return m_RootPrefab; }
	}

	public int BaseLayer {
		get { return m_baseLayer; }
	}

	public int LockLayer {
		get { return m_lockLayer; }
	}
}
}
