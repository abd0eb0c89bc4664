/*
 * Serializable references to loadable resources: IResourcePointer carries a load-kind setting and
 * an untyped ResourceObject accessor that subclasses supply, and PrefabPointer exposes the
 * GameObject held by ResourcePointer<GameObject> under the name Prefab.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Galnovo
{
	/// <summary>
	/// This class is used to handle a delayed old_resource referencing.
	/// It's supposed to be used to load a resource on demand instead of do it full-time (default Unity behaviour) but be aware of the way you use it :
	///		it has not been designed to make a reference like in C, Java or so on.
	///		== AFTER == Each time you have to use this class, consider that YOU HAVE TO USE AND STORE THE OLD_RESOURCE !!
	/// </summary>
	[Serializable]
	public abstract class IResourcePointer
	{
		public enum LoadKind{ LoadOnDemand, PreLoaded }
		// Defines the subfolder containing the localized language.
		public static string LocalizationFolder = "Lang_DB_FR";
		// Allow to customize when the resource has to be loaded.
		[SerializeField] protected LoadKind m_loadKind;

		/// <summary>
		/// Accessor on the resource object loaded from the systems. This method doesn't check the type of the object you is trying to load,
		/// it's dangerously recommended to override it for all classes inheriting this.
		/// </summary>
		public abstract Object ResourceObject { get; }
	}

	[Serializable]
	public class PrefabPointer : ResourcePointer<GameObject>
	{
		/// <summary>
		/// Only forwards to Resource.
		/// </summary>
		public GameObject Prefab { get { return Resource; }}
	}
}
