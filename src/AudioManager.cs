using UnityEngine;

/// <summary>
/// The game's sounds.
/// </summary>
public class AudioManager : MonoBehaviour {

	public enum AudioType {
		S_Electric2,
		S_Drill,
		S_ElecSaw,
		S_Spray
	}

	public static AudioManager Instance;

	/// <summary>
	/// One source for each AudioType, with its clip.
	/// </summary>
	public AudioSource[] sources;

	void Awake () {
		Instance = this;
	}

	/// <summary>
	/// Starts the sound unless it is playing.
	/// </summary>
	public void PlaySound (AudioType type) {
		if (!sources[(int)type].isPlaying) {
			sources[(int)type].Play();
		}
	}

	public void StopSound (AudioType type) {
		sources[(int)type].Stop();
	}
}
