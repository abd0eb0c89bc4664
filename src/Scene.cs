/*
 * A named node of the scene map that can be linked to other scenes and carries an editor rectangle
 * for drawing it.
 */
using System;
using UnityEngine;

[Serializable]
public class Scene : Connectable
{
	#region FullSerialization

	[SerializeField]
	public EditorDatas m_editorDatas = new EditorDatas();

	[SerializeField]
	public string m_name = string.Empty;

    #endregion

	#region TransientSerialization

	/// <summary>
	/// Position of this scene in the map's scene list, -1 until the map assigns it; route search
	/// uses it to look up the scene's node.
	/// </summary>
	[NonSerialized]
	public int m_navIndex = -1;

    #endregion

		#region Public

		public Scene() {}

		public Scene(Vector2 editorPos){

			// Centres the default 256 by 64 frame on the given point.
			m_editorDatas.m_frame.center = editorPos;
		}

		#endregion

	[Serializable]
	public class EditorDatas
	{
		public const float defaultW = 256f;

		public const float defaultH = 64f;

		[SerializeField]
		public Rect m_frame = new Rect(0f, 0f, defaultW, defaultH);
	}
}
