// Stand-in for the Unity engine (UnityEngine), not the engine itself: legacy animation clips,
// states and events, advanced by the player loop. No pose is computed.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum WrapMode {
		Once, Loop
	}

	public class AnimationEvent {
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object {
		public float length;
		public WrapMode wrapMode;
		internal List<AnimationEvent> events = new List<AnimationEvent> ();

		public void AddEvent (AnimationEvent e) {
			events.Add (e);
		}
	}

	public class AnimationState {
		public string name;
		public AnimationClip clip;
		public float time, weight;
		public float speed = 1;
		public bool enabled;
		internal float targetWeight, fadeSpeed;

		public float length { get { return clip.length; } }

		public float normalizedTime {
			get { return time / length; }
			set { time = value * length; }
		}

		internal void Stop () {
			enabled = false;
			time = 0;
			weight = 0;
			fadeSpeed = 0;
		}
	}

	public class Animation : Behaviour, IEnumerable {
		readonly List<AnimationState> states = new List<AnimationState> ();

		public IEnumerator GetEnumerator () {
			return states.GetEnumerator ();
		}

		public AnimationState this [string name] {
			get { return states.FirstOrDefault (s => s.name == name); }
		}

		public void AddClip (AnimationClip clip, string newName) {
			states.Add (new AnimationState { name = newName, clip = clip });
		}

		public AnimationClip GetClip (string name) {
			return this [name] == null ? null : this [name].clip;
		}

		// Stops and rewinds the other states; the played one keeps its time.
		public void Play (string name) {
			foreach (AnimationState s in states.Where (s => s.name != name)) {
				s.Stop ();
			}
			this [name].enabled = true;
			this [name].weight = 1;
			this [name].fadeSpeed = 0;
		}

		// Fades the state's weight toward the target over fadeLength seconds, the others untouched.
		public void Blend (string name, float targetWeight = 1, float fadeLength = 0.3f) {
			AnimationState s = this [name];
			s.enabled = true;
			s.targetWeight = targetWeight;
			s.fadeSpeed = fadeLength > 0 ? 1 / fadeLength : float.PositiveInfinity;
		}

		// Events whose time the state passes are sent to the object's scripts.
		internal void Advance (float deltaTime) {
			foreach (AnimationState s in states.Where (s => s.enabled).ToArray ()) {
				if (s.fadeSpeed > 0) {
					s.weight = Mathf.MoveTowards (s.weight, s.targetWeight, s.fadeSpeed * deltaTime);
				}
				float from = s.time;
				s.time += deltaTime * s.speed;
				while (s.enabled) {
					float to = Mathf.Min (s.time, s.length);
					foreach (AnimationEvent e in s.clip.events.Where (e => e.time > from && e.time <= to).ToArray ()) {
						gameObject.SendMessage (e.functionName);
					}
					if (s.time < s.length || s.length <= 0 || from == s.time) {
						break;
					}
					if (s.clip.wrapMode == WrapMode.Once) {
						s.Stop ();
					} else {
						s.time -= s.length;
						from = -1;
					}
				}
			}
		}
	}
}
