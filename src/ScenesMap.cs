/*
 * Holds the list of level scenes and their links, and can rebuild that list from the scene files
 * on disk. BuildDefault lays the scenes it finds out on an editor grid and then notifies
 * listeners. OnEnable restores each scene's links from the stored GUIDs and numbers the scenes by
 * list position. BuildRoadMap relies on that numbering to index its search nodes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public partial class ScenesMap : Config<ScenesMap>
{
		#region Fields
		
		[SerializeField]
		public List<Scene> m_scenes;

		#endregion
		
		#region Pathfinding

		/// <summary>
		/// Search node wrapping one item. It keeps a parent link for walking a found path
		/// backwards, and a flag marking the node as already expanded.
		/// </summary>
		public class Node<T> : Interfacable.INode<T>
		{
			public ScenesMap.Node<T> parent;
			
			public T m_obj = default(T);
			
			public Node(T source) : base(source)
			{
				
			}
			
			/// <summary>
			/// Appends one node per source item and returns dst, so calls can be chained.
			/// </summary>
			public static List<ScenesMap.Node<T>> Init(List<ScenesMap.Node<T>> dst, List<T> source)
			{
				for (var i = 0; i < source.Count; i++) {
					dst.Add(new ScenesMap.Node<T>(source[i]));
				}
				return dst;
			}
			public bool verified;
		}
		
		#endregion

		#region Notifications

		public enum EVENT
		{
			BUILT_DEFAULT,
		}

		#region TransientSerialization

		[NonSerialized]
		Listeners<EVENT> m_listeners = new Listeners<EVENT>();

		#endregion

		public Listeners<EVENT> listeners {
			get {
				return m_listeners;
			}
		}

		#endregion

		#region Public

		public void BuildDefault(string rootDir)
		{
			if (m_scenes == null) {
				m_scenes = new List<Scene>();
			} else {
				m_scenes.Clear();
			}

			FileInfo[] files = FilesUtils.GetFiles(rootDir, "*.unity", FilesUtils.SearchOption.AllDirectories);

			int nbFiles = (files != null ? files.Length : 0);
			for (int i = 0; i < nbFiles; i++) {
				
				// Four scenes per row: i & 3 picks the column and i >> 2 picks the row, so the
				// sixth file (i = 5) is centred at (512, 128).
				Scene scene = new Scene(new Vector2(((i & 3) + 1) * 256,((i >> 2) + 1) * 64));
				scene.m_name = Path.GetFileNameWithoutExtension(files[i].Name);

				m_scenes.Add(scene);
			}

			RebuildNaviguationIndices ();

			// Listeners are told only after the whole list has been rebuilt.
			m_listeners.Notify(EVENT.BUILT_DEFAULT);
		}
		
		void ResolveDependencies()
		{
			for (int i = 0; i < m_scenes.Count; i++) {
				m_scenes[i].ResolveDependencies ();
			}
		}

		#endregion
		
		#region MonoBehaviour


		void RebuildNaviguationIndices()
		{
			for (int i = 0; i < m_scenes.Count; i++) {
				// m_navIndex must equal the list position, because BuildRoadMap indexes its node
				// list with it.
				m_scenes[i].m_navIndex = i;
			}	
		}

		void OnEnable()
		{
			if (m_scenes != null) {
				// Fill connections
				ResolveDependencies();

				RebuildNaviguationIndices ();
			}
		}

		void OnDisable()
		{

		}

		void OnDestroy()
		{
		}

		#endregion
	}
