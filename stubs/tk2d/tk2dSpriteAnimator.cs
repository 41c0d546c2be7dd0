// Stand-in for 2D Toolkit (tk2d): sprite animation library, clips and the animator that plays a clip for its length.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class tk2dSpriteAnimationFrame {
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
}

[Serializable]
public class tk2dSpriteAnimationClip {
	/// <summary>
	/// Only two wrap modes exist here, unlike 2D Toolkit, whose clips also offer modes such as
	/// ping-pong, looping a section and single frame.
	/// </summary>
	public enum WrapMode { Loop, Once }

	public string name;
	public float fps = 30;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public WrapMode wrapMode = WrapMode.Once;
}

// An asset (an Object): copies of an animator share their library.
public class tk2dSpriteAnimation : Object {
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public int GetClipIdByName(string name) { return Array.FindIndex(clips, c => c != null && c.name == name); }

	public tk2dSpriteAnimationClip GetClipByName(string name) {
		int id = GetClipIdByName(name);
		return id >= 0 ? clips[id] : null;
	}

	// No art: a clip the library lacks is a blank placeholder of one frame at 1 fps (lasts 1 s, plays once), kept under its name.
	internal tk2dSpriteAnimationClip GetOrAddClip(string name) {
		var clip = GetClipByName(name);
		if (clip != null) return clip;
		clip = new tk2dSpriteAnimationClip { name = name, fps = 1, frames = new[] { new tk2dSpriteAnimationFrame() } };
		Array.Resize(ref clips, clips.Length + 1);
		clips[clips.Length - 1] = clip;
		return clip;
	}
}

public class tk2dSpriteAnimator : MonoBehaviour {
	public tk2dSpriteAnimation Library;
	public int DefaultClipId;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	public tk2dSpriteAnimationClip CurrentClip { get; private set; }
	public bool Playing { get; private set; }
	public bool Paused { get; private set; }
	public float ClipFps { get; set; }
	float clipTime;

	tk2dSpriteAnimation Lib => Library ??= new tk2dSpriteAnimation();

	/// <summary>
	/// An id outside the clips, or one pointing at a null clip, gives a placeholder clip named
	/// Default that is added to the library, unlike 2D Toolkit, which gives null.
	/// </summary>
	public tk2dSpriteAnimationClip DefaultClip {
		get {
			var clips = Lib.clips;
			return DefaultClipId >= 0 && DefaultClipId < clips.Length && clips[DefaultClipId] != null ? clips[DefaultClipId] : Lib.GetOrAddClip("Default");
		}
	}

	public void Play() { Play(CurrentClip ?? DefaultClip); }

	public void Play(string name) { Play(Lib.GetOrAddClip(name)); }

	public void Play(tk2dSpriteAnimationClip clip) {
		CurrentClip = clip;
		ClipFps = clip.fps;
		clipTime = 0;
		Playing = true;
		ShowFrame(0);
	}

	public void Pause() { Paused = true; }
	public void Resume() { Paused = false; }

	public bool IsPlaying(string name) { return Playing && CurrentClip != null && CurrentClip.name == name; }

	public void SetFrame(int frame) {
		CurrentClip ??= DefaultClip;
		clipTime = Mathf.Clamp(frame, 0, Mathf.Max(0, CurrentClip.frames.Length - 1));
		ShowFrame((int)clipTime);
	}

	void Update() {
		if (!Playing || Paused) return;
		int n = CurrentClip.frames.Length;
		clipTime += Time.deltaTime * ClipFps;
		if (CurrentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop) {
			if (n > 0) ShowFrame((int)(clipTime %= n));
		} else if (clipTime >= n) {
			Playing = false;
			ShowFrame(n - 1);
			AnimationCompleted?.Invoke(this, CurrentClip);
		} else ShowFrame((int)clipTime);
	}

	void ShowFrame(int frame) {
		if (frame < 0 || frame >= CurrentClip.frames.Length) return;
		var f = CurrentClip.frames[frame];
		var sprite = f?.spriteCollection != null ? GetComponent<tk2dBaseSprite>() : null;
		if (sprite != null) {
			sprite.Collection = f.spriteCollection;
			sprite.spriteId = f.spriteId;
		}
	}
}
