using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One stage of the timeline: what stands in it, what is marked as new or razed, and the order in
/// which AnimationControl runs the steps that lead to it.
/// </summary>
[System.Serializable]
public class TimeState
{
		public enum events
		{
				AnimateIn,
				AnimateOut,
				PopIn,
				PopOut,
				FadeIn,
				FadeOut,
				MaterializeOut,
				MaterializeIn,
				MaterializeOutNoWait,
				MaterializeInNoWait
		}

		public List<GameObject> presentObjects = new List<GameObject> ();
		public List<GameObject> presentObjects_pop = new List<GameObject> ();
		public List<GameObject> presentObjects_fade = new List<GameObject> ();
		public List<GameObject> redObjects = new List<GameObject> ();
		public List<GameObject> greenObjects = new List<GameObject> ();
		public List<Material> presentMaterials = new List<Material> ();
		public events[] eventOrder = new events[0];
}
