/*
 * Drives the scene through a series of time states held in Months: each state lists objects
 * animated by clip, objects shown or hidden by renderer, objects faded by material alpha, and
 * materials faded as a group. Start puts the scene into state 0. ChangeStateTo works out what
 * enters and leaves between the current and target states, then walks the target state's
 * eventOrder through NextEvent. Steps that wait are resumed from callbacks: AnimationEvents
 * reports intro and outro ends, and iTween calls the fade completion methods by name. isbusy stays
 * true from the first step until the order runs out, and Time_GUI reads it to lock its controls.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationControl : MonoBehaviour
{
		private Time_GUI guiScript;
		/// <summary>
		/// Duration in seconds passed to every iTween fade started here.
		/// </summary>
		public float MATERIAL_FADING_TIME;
		/// <summary>
		/// Indexed by the same numbers the timeline buttons pass to ChangeStateTo; index 0 is the
		/// starting state set up in Start.
		/// </summary>
		public TimeState[] Months;
		public Color newbbuiltColor;
		public Color razingColor;
		public Color normalColor;
		/// <summary>
		/// Starts true, so both Materialize steps finish at once without fading until
		/// SetMaterializeBlock(false) is called.
		/// </summary>
		private bool materializeBlock = true;
		private bool isbusy;
		/// <summary>
		/// totalAnimationCounter is how many clips the current intro or outro step started;
		/// animationCounter counts their finish reports, and the sequence advances once it catches
		/// up.
		/// </summary>
		private int totalAnimationCounter;
		private int animationCounter;
		/// <summary>
		/// Index into the target state's eventOrder; -1 makes the first NextEvent call read entry
		/// 0.
		/// </summary>
		private int currentEventInProgress = -1;
		/// <summary>
		/// Overwritten with 0 by InitAnimations in Start; after that it holds the last state passed
		/// to ChangeStateTo.
		/// </summary>
		private int currentState = 3;
		/// <summary>
		/// Set through IsolateEvent; the next fade completion callback then skips advancing the
		/// sequence and clears the flag.
		/// </summary>
		private bool isolatedEvent;
		/// <summary>
		/// Work sets for one transition, filled by ChangeStateTo; the renderer and material lists
		/// are flattened from the object hierarchies so each step can act on them directly.
		/// </summary>
		private List<GameObject> animateIn = new List<GameObject> ();
		private List<GameObject> animateOut = new List<GameObject> ();
		private List<GameObject> popIn = new List<GameObject> ();
		private List<GameObject> popOut = new List<GameObject> ();
		private List<Renderer> popInRender = new List<Renderer> ();
		private List<Renderer> popOutRender = new List<Renderer> ();
		private List<GameObject> fadeIn = new List<GameObject> (); 
		private List<GameObject> fadeOut = new List<GameObject> ();
		private List<Material> fadeInMaterials = new List<Material> ();
		private List<Material> fadeOutMaterials = new List<Material> ();
		private List<Material> MaterializeIn = new List<Material> ();
		private List<Material> MaterializeOut = new List<Material> ();
		/// <summary>
		/// guideMode, guideCameras and currentStage are only stored and returned here, for Time_GUI
		/// to read and write.
		/// </summary>
		private bool guideMode;
		public Camera[] guideCameras;
		private int currentStage;

		public bool IsBusy ()
		{
				return isbusy;
		}

		// Use this for initialization
		void Start ()
		{
				// ChangeStateTo reads this script's toggles to decide on recolouring, so it has to
				// be found first.
				guiScript = FindObjectOfType(typeof(Time_GUI)) as Time_GUI;
				InitAnimations ();
				// InitPops and InitFade use the pop and fade lists as scratch space; ChangeStateTo
				// empties them before reusing them.
				InitPops ();
				InitFade ();
		}
	
		void InitFade ()
		{
				// Objects that month 0 lists end opaque and all others end transparent; an object
				// listed in several months is extracted once per listing, which only repeats the
				// same alpha write.
				foreach (TimeState state in Months) {
						foreach (GameObject go in state.presentObjects_fade) {
								if (Months [0].presentObjects_fade.IndexOf (go) != -1) {
										ExtractMaterials (go.transform, fadeInMaterials);
								} else {
										ExtractMaterials (go.transform, fadeOutMaterials);
								}
						}
				}

				foreach (Material m in fadeOutMaterials) {
						// Alpha only shows under a transparent shader, so hidden materials are
						// switched before their alpha is set to 0.
						if (m.shader.name != "Transparent/VertexLit") {
								m.shader = Shader.Find ("Transparent/VertexLit");
						}
						m.color = new Color (m.color.r, m.color.g, m.color.b, 0);
				}

				foreach (Material m in fadeInMaterials) {				
						m.color = new Color (m.color.r, m.color.g, m.color.b, 1);
				}
		}

		void InitPops ()
		{
				// Same split as InitFade, but by renderer: objects absent from month 0 start with
				// every renderer in their hierarchy disabled.
				foreach (TimeState state in Months) {
						foreach (GameObject go in state.presentObjects_pop) {
								if (Months [0].presentObjects_pop.IndexOf (go) != -1) {
										ExtractRenderers (go.transform, popInRender);
								} else {
										ExtractRenderers (go.transform, popOutRender);
								}
						}
				}
		
				foreach (Renderer r in popOutRender) {
						r.enabled = false;
				}
		
				// Enabling runs after disabling, so a renderer reached both from a month 0 object
				// and from another object ends visible.
				foreach (Renderer r in popInRender) {
						r.enabled = true;
				}
		}

		void InitAnimations ()
		{
				currentState = 0;
				foreach (TimeState state in Months) {
						foreach (GameObject go in state.presentObjects) {
								// Month 0 objects are sought to 3 seconds into intro and played,
								// then passed to InitIdle, which plays idle where the clip exists;
								// all others are frozen at the start of intro until StartIntros
								// raises the speed.
								if (Months [0].presentObjects.IndexOf (go) != -1) {
										go.GetComponent<Animation> () ["intro"].time = 3f;
										go.GetComponent<Animation> ().Play ("intro");
										go.GetComponent<AnimationEvents> ().InitIdle ();
								} else {
										// 0f / 24f evaluates to 0, the first frame of the clip.
										go.GetComponent<Animation> () ["intro"].time = 0f / 24f;
										go.GetComponent<Animation> () ["intro"].speed = 0f;
										go.GetComponent<Animation> ().Play ("intro");
								}
						}
				}
		}

		/// <summary>
		/// Each in set is what the new state lists and the current state does not, and each out set
		/// the reverse. Example: current presentObjects {A, B} and new {B, C} give animateOut {A}
		/// and animateIn {C}, while B is left as it is.
		/// </summary>
		public void ChangeStateTo (int newState)
		{
				// These lists still hold entries from Start or the last change; animateIn and
				// animateOut are emptied instead at the end of StartIntros and StartOutros.
				MaterializeOut.Clear ();
				MaterializeIn.Clear ();
				fadeIn.Clear ();
				fadeOut.Clear ();
				fadeInMaterials.Clear ();
				fadeOutMaterials.Clear ();
				popIn.Clear ();
				popOut.Clear ();
				popInRender.Clear ();
				popOutRender.Clear ();
				animationCounter = 0;
				currentEventInProgress = -1;

				foreach (GameObject g in Months[currentState].presentObjects) {
						if (Months [newState].presentObjects.IndexOf (g) == -1) {
								animateOut.Add (g);
						}
				}
		
				foreach (GameObject g in Months[newState].presentObjects) {
						if (Months [currentState].presentObjects.IndexOf (g) == -1) {
								animateIn.Add (g);
						}
				}

				foreach (GameObject g in Months[currentState].presentObjects_pop) {
						if (Months [newState].presentObjects_pop.IndexOf (g) == -1) {
								popOut.Add (g);
						}
				}
		
				foreach (GameObject g in Months[newState].presentObjects_pop) {
						if (Months [currentState].presentObjects_pop.IndexOf (g) == -1) {
								popIn.Add (g);
						}
				}
		
				foreach (GameObject g in popIn) {
						ExtractRenderers (g.transform, popInRender);
				}
		
				foreach (GameObject g in popOut) {
						ExtractRenderers (g.transform, popOutRender);
				}
		
				foreach (GameObject g in Months[currentState].presentObjects_fade) {
						if (Months [newState].presentObjects_fade.LastIndexOf (g) == -1) {
								fadeOut.Add (g);
						}
				}
		
				foreach (GameObject g in Months[newState].presentObjects_fade) {
						if (Months [currentState].presentObjects_fade.LastIndexOf (g) == -1) {
								fadeIn.Add (g);
						}
				}		
		
				// Only objects entering or leaving are flattened, so a fade step touches no
				// material of an object present in both states.
				foreach (GameObject g in fadeIn) {
						ExtractMaterials (g.transform, fadeInMaterials);
				}

				foreach (GameObject g in fadeOut) {
						ExtractMaterials (g.transform, fadeOutMaterials);
				}

				foreach (Material m in Months[currentState].presentMaterials) {
						if (Months [newState].presentMaterials.IndexOf (m) == -1) {
								MaterializeOut.Add (m);
						}
				}

				foreach (Material m in Months[newState].presentMaterials) {
						if (Months [currentState].presentMaterials.IndexOf (m) == -1) {
								MaterializeIn.Add (m);
						}
				}

				// Recolours only while a toggle is on: the old stage's marked objects revert, then
				// the new stage's marked objects take the highlight, so an object in both keeps it.
				if (guiScript.ShowDestructing ()) {
						Colorize (Months [currentState].redObjects, normalColor);
						Colorize (Months [newState].redObjects, razingColor);
				}

				if (guiScript.ShowingNewbuilt ()) {
						Colorize (Months [currentState].greenObjects, normalColor);
						Colorize (Months [newState].greenObjects, newbbuiltColor);
				}		
		
				// Set before NextEvent so the steps are read from the target state's eventOrder
				// and later GUI reads already see the new index.
				currentState = newState;
		
				// When the loops found nothing to change, no step runs. When every step is
				// immediate, NextEvent finishes the whole order and clears isbusy before this call
				// returns.
				if (animateIn.Count != 0 || animateOut.Count != 0 || popIn.Count != 0 || popOut.Count != 0 || fadeIn.Count != 0 || fadeOut.Count != 0 || MaterializeIn.Count != 0 || MaterializeOut.Count != 0) {
						isbusy = true;
						NextEvent ();
				}
		}

		void StartIntros ()
		{	
				// The target count is taken before the list is cleared, and each clip later
				// reports through IntroFinished; with no clips the step ends at once by calling
				// NextEvent directly.
				totalAnimationCounter = animateIn.Count;
				animationCounter = 0;

				foreach (GameObject g in animateIn) {
						// Speed goes back to 1 because InitAnimations froze objects not yet shown
						// at speed 0.
						g.animation ["intro"].speed = 1f;
						g.animation.Play ("intro");
				}

				if (animateIn.Count == 0) {
						NextEvent ();
				}

				animateIn.Clear ();
		}

		void StartOutros ()
		{
				totalAnimationCounter = animateOut.Count;
				animationCounter = 0;

				foreach (GameObject g in animateOut) {
						g.animation.Play ("outro");
				}

				if (animateOut.Count == 0) {
						NextEvent ();
				}

				animateOut.Clear ();
		}

		void StartPopIns ()
		{
				// Pop steps switch renderers at once, so NextEvent continues straight into the
				// next entry after them.
				foreach (Renderer r in popInRender) {
						r.enabled = true;
				}
		}

		void StartPopOuts ()
		{
				foreach (Renderer r in popOutRender) {
						r.enabled = false;
				}
		}

		void StartFadeIn ()
		{
				foreach (Material m in fadeInMaterials) {
						if (m.shader.name != "Transparent/VertexLit") {
								m.shader = Shader.Find ("Transparent/VertexLit");
						}
				}
		
				// iTween calls FadeIn by name with the eased value each frame and FadeInComplete
				// at the end, so both methods must keep these names on this GameObject.
				iTween.ValueTo (this.gameObject, iTween.Hash (
			"from", 0f, 
			"to", 1f,
			"time", MATERIAL_FADING_TIME,
			"easetype", iTween.EaseType.easeInExpo,
			"onupdatetarget", this.gameObject,
			"onupdate", "FadeIn",
			"oncompletetarget", gameObject,
			"oncomplete", "FadeInComplete"));
		
		}

		void StartFadeOut ()
		{
				foreach (Material m in fadeOutMaterials) {
						if (m.shader.name != "Transparent/VertexLit") {
								m.shader = Shader.Find ("Transparent/VertexLit");
						}
				}
		
				// Ends in FadeComplete, which leaves the transparent shader in place so the
				// materials stay invisible at alpha 0.
				iTween.ValueTo (this.gameObject, iTween.Hash (
			"from", 1f, 
			"to", 0f,
			"time", MATERIAL_FADING_TIME,
			"easetype", iTween.EaseType.easeInExpo,
			"onupdatetarget", this.gameObject,
			"onupdate", "FadeOut",
			"oncompletetarget", gameObject,
			"oncomplete", "FadeComplete"));
		}

		void FadeIn (float newVal)
		{
				foreach (Material m in fadeInMaterials) {
						m.color = new Color (m.color.r, m.color.g, m.color.b, newVal);
				}
		}
		
		void FadeOut (float newVal)
		{
				foreach (Material m in fadeOutMaterials) {
						m.color = new Color (m.color.r, m.color.g, m.color.b, newVal);
				}
		}

		/// <summary>
		/// Fades MaterializeOut alpha from 1 to 0 through FadeoutMats, which also switches each
		/// shader during the updates.
		/// </summary>
		void StartMaterializeOut (bool noWait)
		{
				// && binds tighter than ||: it completes at once when materializeBlock is set, or
				// when there is nothing to fade and the caller waits. The NoWait form starts a
				// tween with no completion callback and the caller advances itself, so a blocked
				// NoWait form does nothing here.
				if (MaterializeOut.Count == 0 && noWait == false || materializeBlock) {
						if (noWait == false) {
								FadeComplete ();
						}
				} else if (noWait == true) {
						iTween.ValueTo (this.gameObject, iTween.Hash (
				"from", 1f, 
				"to", 0f,
				"time", MATERIAL_FADING_TIME,
				"easetype", iTween.EaseType.easeInExpo,
				"onupdatetarget", this.gameObject,
				"onupdate", "FadeoutMats"));
				} else {
						iTween.ValueTo (this.gameObject, iTween.Hash (
				"from", 1f, 
				"to", 0f,
				"time", MATERIAL_FADING_TIME,
				"easetype", iTween.EaseType.easeInExpo,
				"onupdatetarget", this.gameObject,
				"onupdate", "FadeoutMats",
				"oncompletetarget", gameObject,
				"oncomplete", "FadeComplete"));
				}
		}

		/// <summary>
		/// Same branching as StartMaterializeOut, with alpha rising from 0 to 1 through FadeInMats.
		/// </summary>
		void StartMaterializeIn (bool noWait)
		{
				if (MaterializeIn.Count == 0 && noWait == false || materializeBlock) {
						if (noWait == false) {
								FadeComplete ();
						}
				} else if (noWait == true) {
						iTween.ValueTo (this.gameObject, iTween.Hash (
				"from", 0f, 
				"to", 1f,
				"time", MATERIAL_FADING_TIME,
				"easetype", iTween.EaseType.easeInExpo,
				"onupdatetarget", this.gameObject,
				"onupdate", "FadeInMats"));
				} else {
						iTween.ValueTo (this.gameObject, iTween.Hash (
				"from", 0f, 
				"to", 1f,
				"time", MATERIAL_FADING_TIME,
				"easetype", iTween.EaseType.easeInExpo,
				"onupdatetarget", this.gameObject,
				"onupdate", "FadeInMats",
				"oncompletetarget", gameObject,
				"oncomplete", "FadeComplete"));		
				}
		}

		void FadeInMats (float newVal)
		{
				foreach (Material m in MaterializeIn) {
						// Checked every frame, but the shader is only reassigned on the first
						// update, since its name matches afterwards.
						if (m.shader.name != "Transparent/VertexLit") {
								m.shader = Shader.Find ("Transparent/VertexLit");
						}
						m.color = new Color (m.color.r, m.color.g, m.color.b, newVal);
				}
		}
		
		void FadeoutMats (float newVal)
		{
				foreach (Material m in MaterializeOut) {
						if (m.shader.name != "Transparent/VertexLit") {
								m.shader = Shader.Find ("Transparent/VertexLit");
						}
						m.color = new Color (m.color.r, m.color.g, m.color.b, newVal);
				}
		}

		/// <summary>
		/// Shared end callback for fade-out and both waiting Materialize steps; it is also called
		/// directly when those steps have nothing to do.
		/// </summary>
		void FadeComplete ()
		{
				if (!isolatedEvent) {
						NextEvent ();
				}
				isolatedEvent = false;
		}
		
		void FadeInComplete ()
		{
				foreach (Material m in fadeInMaterials) {
						// Once fully opaque, fade-in materials go back to Diffuse.
						if (m.shader.name != "Diffuse") {
								m.shader = Shader.Find ("Diffuse");
						}
				}
		
				if (!isolatedEvent) {
						NextEvent ();
				}
				isolatedEvent = false;
		}
	
		public void OutroFinished ()
		{
				// Example: three outros started give totalAnimationCounter 3, and the third report
				// advances the sequence.
				animationCounter++;
				if (animationCounter >= totalAnimationCounter) {
						NextEvent ();
				}
		}
	
		public void IntroFinished ()
		{
				animationCounter++;
				if (animationCounter >= totalAnimationCounter) {
						NextEvent ();
				}
		}

		void  NextEvent ()
		{
				// Each call uses one entry of the current state's eventOrder. Immediate steps
				// recurse straight into the next entry, and waiting steps return and are resumed
				// by a callback. Example: order [PopOut, AnimateIn] with two intros runs PopOut,
				// recurses to start both intros, and the second IntroFinished report calls
				// NextEvent again, which finds index 2 past the end and clears isbusy.
				currentEventInProgress++;
		
				if (currentEventInProgress <= Months[currentState].eventOrder.Length - 1) {
						TimeState.events Event = Months[currentState].eventOrder [currentEventInProgress];	
			
						switch (Event) {
								case TimeState.events.AnimateIn:
										StartIntros ();
										break;
								case TimeState.events.AnimateOut:
										StartOutros ();
										break;
								case TimeState.events.PopIn:
										StartPopIns ();
										NextEvent ();
										break;
								case TimeState.events.PopOut:
										StartPopOuts ();
										NextEvent ();
										break;
								case TimeState.events.FadeIn:
										StartFadeIn ();
										break;
								case TimeState.events.FadeOut:
										StartFadeOut ();
										break;
								case TimeState.events.MaterializeOut:
										StartMaterializeOut (false);
										break;
								case TimeState.events.MaterializeIn:
										StartMaterializeIn (false);
										break;
								case TimeState.events.MaterializeOutNoWait:
										StartMaterializeOut (true);
										NextEvent ();
										break;
								case TimeState.events.MaterializeInNoWait:
										StartMaterializeIn (true);
										NextEvent ();
										break;
						}
				} else {
						isbusy = false;
				}
		}	

		/// <summary>
		/// Post-order walk that collects children before the node itself. It appends without
		/// clearing, so callers clear the list first. Renderer.materials returns this renderer's
		/// own material instances, so alpha changes here do not reach other renderers that share
		/// the asset.
		/// </summary>
		void ExtractMaterials (Transform node, List<Material> list)
		{
				foreach (Transform child in node) {
						ExtractMaterials (child, list);
				}
		
				if (node.gameObject.GetComponent<Renderer> ()) {
						foreach (Material m in node.gameObject.GetComponent<Renderer> ().materials) {
								list.Add (m);
						}
				}
		}
	
		/// <summary>
		/// Same post-order walk as ExtractMaterials, collecting renderers instead.
		/// </summary>
		void ExtractRenderers (Transform node, List<Renderer> list)
		{
				foreach (Transform child in node) {
						ExtractRenderers (child, list);
				}
		
				if (node.gameObject.GetComponent<Renderer> ()) {
						list.Add (node.gameObject.GetComponent<Renderer> ());
				}
		} 

		/// <summary>
		/// Only materials whose instance name equals the compared name are tinted, and every other
		/// material keeps its colour. GetComponentsInChildren includes g's own Transform, so the
		/// loop over children also covers g's own renderer.
		/// </summary>
		public void Colorize (List<GameObject> objectList, Color newColor)
		{
				foreach (GameObject g in objectList) {				
						Transform[] children = g.GetComponentsInChildren<Transform> ();							
						if (children.Length == 0) {
								foreach (Material m in g.GetComponent<Renderer> ().materials) {
										if (m.name == "standard_grey (Instance)") {
												m.color = newColor;
										}
								}
						} else {					
								foreach (Transform t in children) {
										if (t.gameObject.GetComponent<Renderer> ()) {
												foreach (Material m in t.gameObject.GetComponent<Renderer> ().materials) {
														if (m.name == "standard_grey (Instance)") {
																m.color = newColor;
														}
												}
										}
								}
						}
				}
		}

		public bool GetGuideMode ()
		{
				return guideMode;
		}

		public void SetGuideMode (bool setTo)
		{
				guideMode = setTo;
		}

		public Camera GetGuideByIndex (int index)
		{
				// The index is the timeline button's index; an index past the array's end throws
				// IndexOutOfRangeException.
				return guideCameras [index];
		}

		public int GetCurrentStage ()
		{
				return currentStage;
		}

		public void SetCurrentStage (int newIndex)
		{
				currentStage = newIndex;
		}

		public void IsolateEvent ()
		{
				// Lasts for one fade completion only, after which the sequence advances normally
				// again.
				isolatedEvent = true;
		}

		public void SetMaterializeBlock (bool value)
		{
				materializeBlock = value;
		}

		public int GetCurrentState ()
		{
				return currentState;
		}
}
