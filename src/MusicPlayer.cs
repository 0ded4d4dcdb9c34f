/*
 * Plays XiaoShort once at start. After five seconds it cycles through the GuangLingSan pieces on
 * its own AudioSource, raising volume linearly from 0 to 0.5 between seconds 5 and 15.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour {
	static int musicPiece = 0;
	private float 	startTimer;
	private int		musicLength;

	void Start () {
		AudioManager.MusicPlay ("XiaoShort");
		musicLength = AudioManager.music.guangLingSan.Length;
		if (musicPiece == 0) {
			musicPiece = Random.Range(0, musicLength) + 1;
		}
		startTimer = Time.time;
	}

	void Update () {
		float timeGap = Time.time - startTimer;
		if (timeGap > 5) {
			if (!audio.isPlaying) {
				PlayMusic ();
			}
			if (timeGap < 15) {
				audio.volume = 0.05f * (timeGap - 5);
			} else {
				audio.volume = 0.5f;
			}
		}
	}

	void PlayMusic () {
		audio.clip = AudioManager.GetSound ("Music", "GuangLingSan", musicPiece);
		// Advances the 1-based piece index with wraparound, so piece 3 of 3 becomes 1; the static
		// index carries over to later players.
		musicPiece = (musicPiece) % musicLength + 1;
		audio.Play ();
	}
}
