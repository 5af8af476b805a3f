using UnityEngine;

/// <summary>
/// Plays clips in order, at random, or as a single track; with fades handled by iTween on the audio
/// volume.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioPlayer : MonoBehaviour {

    public enum PlayerMode {
        Order,
        Random,
        Single,
        Once
    }

    public bool isPlayer = false;

    public PlayerMode mode = PlayerMode.Order;

    public AudioClip[] clips = new AudioClip[0];

    public bool fadeBetweenTracks = false;
    public float fadeTime = 1.0f;

    private float timer = 0.0f;
    private int current = 0;

    private float defaultVolume = 1.0f;

    void Start() {
        // The starting volume becomes the level that fade-ins return to.
        defaultVolume = audio.volume;
        if(isPlayer) {
            PlaySound(0);
            this.enabled = true;
        }
        else {
            this.enabled = false;
        }
    }

	// Update is called once per frame
	void Update () {
        // The timer counts down the remaining length of the current clip.
        if(timer > 0.0f) timer -= Time.deltaTime;
        if(timer <= 0.0f) OnTrackEnded();
        // With fadeBetweenTracks, once fewer than fadeTime seconds remain this runs every frame,
        // restarting the fade each time.
        if(fadeBetweenTracks && timer < fadeTime) FadeMusicOut();
	}

    // player-specific start command
    void StartPlayer() {
        this.enabled = true;
        PlaySound(0);
    }

    // player-specific start command
    void StartPlayer(int index) {
        this.enabled = true;
        PlaySound(index);
    }

    // player-specific stop command
    void StopPlayer() {
        audio.Stop();
        this.enabled = false;
        timer = 0.0f;
    }

    // player-specific single play command
    void PlaySingle(int index) {
        this.enabled = false;
        timer = 0.0f;
        PlaySound(index);
    }

    // called by listener to play a specific sound clip by index
    public void PlaySound(int index) {
        current = index;
        PlaySound(clips[index]);
    }

    // play an audio clip
    void PlaySound(AudioClip clip) {
        Sound.PlaySound(gameObject, clip);

        // Track end is detected by this timer, not by the AudioSource.
        timer = clip.length;

        FadeMusicIn();
    }

    // called after the audio clip ends
    void OnTrackEnded() {

        // Once plays nothing further; Single replays the same index because current is left
        // unchanged.
        if (mode == PlayerMode.Once) return;

        if(mode == PlayerMode.Order) {
            current++;
            if(current > clips.Length - 1) current = 0;
        }
        else if (mode == PlayerMode.Random) {
            // Random may pick the same clip twice in a row.
            current = Random.Range(0, clips.Length);
        }

        PlaySound(current);

    }

    void SetVolume( float volume ) {
        audio.volume = volume;
    }

    public void FadeMusic() {
        // Any running tween on this object is stopped first so two volume tweens do not fight.
        iTween.Stop(this.gameObject);
        iTween.ValueTo(this.gameObject, iTween.Hash("from", audio.volume, "to", 0.0f, "time", fadeTime, "onupdate", "SetVolume"));
    }

    public void FadeMusicIn() {
        iTween.Stop(this.gameObject);
        iTween.ValueTo(this.gameObject, iTween.Hash("from", audio.volume, "to", defaultVolume, "time", fadeTime, "onupdate", "SetVolume"));
    }

    public void FadeMusicOut() {
        iTween.Stop(this.gameObject);
        iTween.ValueTo(this.gameObject, iTween.Hash("from", audio.volume, "to", 0.0f, "time", fadeTime, "onupdate", "SetVolume"));
    }


}
