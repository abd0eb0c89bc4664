/*
 * Serializable configuration that holds the list of Vignette entries and hands it out only as a
 * read-only view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

[Serializable]
public class Vignettes : Config<Vignettes> 
{
	[SerializeField] List<Vignette> m_list = new List<Vignette>();
	public ReadOnlyCollection<Vignette> list { get { return m_list.AsReadOnly(); } }
}
