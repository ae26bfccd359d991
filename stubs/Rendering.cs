// Stand-in for Unity's ParticleSystem, Animation, MeshRenderer and AudioSource: nothing is drawn
// or heard. A particle system keeps its emission settings and counts what it emitted; an animation
// keeps time and fires the events of its clips at their times; a sound plays for its clip's length.
using System.Collections.Generic;

namespace UnityEngine {
	public class ParticleSystem : Component {
		public bool enableEmission = true;
		public float emissionRate = 10;
		public int emitted;
		public void Emit(int count) { emitted += count; }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4 }

	public class AnimationEvent {
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object {
		public float length = 1;
		public WrapMode wrapMode;
		internal List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent e) { events.Add(e); }
	}

	public class AnimationState {
		internal AnimationClip clip;
		internal float time;
		internal bool playing;
		public string name;
		public WrapMode wrapMode;
		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour {
		List<AnimationState> states = new List<AnimationState>();

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		public void AddClip(AnimationClip clip, string newName) {
			states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode });
		}

		/// <summary>Plays the first clip from its start, unless it is playing.</summary>
		public void Play() {
			if (!states[0].playing) states[0].time = 0;
			states[0].playing = true;
		}

		public void Stop() { states.ForEach(s => s.playing = false); }

		public bool isPlaying { get { return states.Exists(s => s.playing); } }

		internal override Component Copy() {
			Animation a = (Animation)base.Copy();
			a.states = states.ConvertAll(s => new AnimationState { clip = s.clip, name = s.name, wrapMode = s.wrapMode });
			return a;
		}

		/// <summary>Events fire as their times pass, again on each loop for Loop and PingPong.</summary>
		internal override void Step(float dt) {
			foreach (AnimationState s in states.ToArray()) {
				if (!s.playing) continue;
				float from = s.time, to = s.time + dt, len = s.length;
				bool once = s.wrapMode != WrapMode.Loop && s.wrapMode != WrapMode.PingPong;
				if (once && to >= len) to = len;
				foreach (AnimationEvent e in s.clip.events) {
					for (float t = e.time + (int)(from / len) * len; t <= to; t += len) {
						if (t > from || (from == 0 && t == 0)) gameObject.SendMessage(e.functionName, null);
						if (once) break;
					}
				}
				s.time = to;
				if (once && to >= len) s.playing = false;
			}
		}
	}

	public class Material : Object { }

	public class MeshRenderer : Component {
		public Material material;
	}

	public class AudioClip : Object {
		public float length = 1;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }
		float time;

		public void Play() {
			isPlaying = true;
			time = 0;
		}

		public void Stop() { isPlaying = false; }

		internal override void Step(float dt) {
			time += dt;
			if (time >= clip.length && !loop) isPlaying = false;
		}
	}
}
