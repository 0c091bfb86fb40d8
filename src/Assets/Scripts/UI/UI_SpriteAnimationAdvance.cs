/*
 * Animates the attached UISprite through the atlas sprites whose names start with a prefix, sorted
 * by name. Update adds up frame time and moves at most one frame per Update once a 1/fps interval
 * has passed. Frames play forward, backward or back and forth depending on mode. Without looping
 * the component disables itself at the end; Play re-enables it and can rewind through Reset. Stop
 * shows the first frame. Changing the prefix rebuilds the frame list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Very simple sprite animation. Attach to a sprite and specify a common prefix such as "idle" and it will cycle through them.
/// Ideal for simple animated characters such as toggles.
/// </summary>
[AddComponentMenu("NGUI/UI/Sprite Animation Advanced"), RequireComponent(typeof(UISprite))]
public class UISpriteAnimationAdvanced : MonoBehaviour {

    public enum AnimationMode{
        Normal,
        Reverse,
        PingPong
    }

    public AnimationMode mode = AnimationMode.Normal;
    /// <summary>
    /// Used only by PingPong: true while stepping back toward frame 0.
    /// </summary>
    private bool reverse = false;

    public int mFPS = 30;
    public string mPrefix = string.Empty;

    public bool loop = true;
    private List<string> mSpriteNames = new List<string>();
    private UISprite mSprite;
    private float mDelta = 0f;
    /// <summary>
    /// Index in mSpriteNames of the frame last shown.
    /// </summary>
    private int mIndex =0;

    /// <summary>
    /// Animation framerate.
    /// </summary>

    public int framesPerSecond {
        get {
            return mFPS;
        }
        set {
            mFPS = value;
        }
    }

    /// <summary>
    /// Change the name prefix so that only the frames with the specified prefix will play.
    /// </summary>

    public string namePrefix {
        get {
            return mPrefix;
        }
        set {
            if (mPrefix != value) {
                mPrefix = value;
                RebuildSpriteList();
            }
        }
    }

    void Start() {
        RebuildSpriteList();
    }

    void Update() {
        // With one frame or none there is nothing to cycle, so the sprite is left alone.
        if (mSpriteNames.Count > 1 && Application.isPlaying) {
            mDelta += Time.deltaTime;

            // Seconds per frame, e.g. 30 fps gives about 0.033 s. At 0 fps or less the rate is 0,
            // so every Update with elapsed time advances a frame.
            float rate = (mFPS > 0f ? 1f / mFPS : 0f);

            if (rate < mDelta) {
                // Subtracting one interval instead of zeroing keeps leftover time for the next
                // frame, but only one frame advances even when several intervals have passed.
                mDelta = (rate > 0f) ? mDelta - rate : 0f;

                switch (mode) {
                    case AnimationMode.Normal: {
                            ////To next frame
                            if (++mIndex >= mSpriteNames.Count) {
                                if (!loop) {
                                    // Without looping the animation holds the last frame and stops
                                    // by disabling the component.
                                    mIndex = mSpriteNames.Count - 1;
                                    //Stop Anim
                                    enabled = false;
                                } else {
                                    mIndex = 0;
                                }
                            }

                            break;

                        }
                    case AnimationMode.Reverse: {
                            ////To next frame
                            if (--mIndex < 0) { ;
                                if (!loop) {
                                    mIndex = 0;
                                    //Stop Anim
                                    enabled = false;
                                } else {
                                    // When looping, stepping back past frame 0 wraps to the last
                                    // frame.
                                    mIndex = mSpriteNames.Count - 1;
                                }
                            }

                            break;

                        }
                    // With 3 frames and index 0 to start, the frames shown are 1, 2, 2, 1, 0, 1,
                    // 2, 2, 1, 0 and so on. The last frame shows twice because it is clamped at
                    // the turn; the first shows once.
                    case AnimationMode.PingPong:
                        if (!reverse) {
                            ////To next frame
                            if (++mIndex >= mSpriteNames.Count) {
                                mIndex = mSpriteNames.Count - 1;
                                reverse = true;
                            }

                        } else {
                            ////To next frame
                            if (--mIndex <= 0) {
                                // Without looping, PingPong stops on frame 0 after one full round
                                // trip.
                                if (!loop) {
                                    reverse = false;
                                    mIndex = 0;
                                    //Stop Anim
                                    enabled = false;
                                } else {
                                    reverse = false;
                                    mIndex = 0;
                                }
                            }
                        }
                        break;

                }

                // MakePixelPerfect resizes the sprite to the new frame's native size, so frames of
                // different sizes display correctly.
                mSprite.spriteName = mSpriteNames[mIndex];
                mSprite.MakePixelPerfect();

            } ////if (rate < mDelta)
        }////if (mSpriteNames.Count > 1 && Application.isPlaying)
    }

    /// <summary>
    /// Rebuild the sprite list first.
    /// </summary>
    void RebuildSpriteList() {
        // Lazy lookup because the namePrefix setter can run before Start. An empty prefix takes
        // every sprite in the atlas.
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        mSpriteNames.Clear();

        if (mSprite != null && mSprite.atlas != null) {
            List<UIAtlas.Sprite> sprites = mSprite.atlas.spriteList;

            for (int i = 0, imax = sprites.Count; i < imax; ++i) {
                UIAtlas.Sprite sp = sprites[i];

                if (string.IsNullOrEmpty(mPrefix) || sp.name.StartsWith(mPrefix)) {
                    mSpriteNames.Add(sp.name);
                }
            }

            // This is a plain string sort, so "walk10" comes before "walk2"; frames need names
            // that sort in play order.
            mSpriteNames.Sort();
        }

        // Reverse starts from the last frame, every other mode from frame 0.
        if (mode == AnimationMode.Reverse) {
            mIndex = mSpriteNames.Count - 1;
        } else {
            mIndex = 0;
        }
    }

    /// <summary>
    /// Neither the displayed sprite nor the leftover time changes. The next Update steps from the
    /// new index, so the first frame shown is the one after it.
    /// </summary>
    public void Reset() {
        reverse = false;
        if (mode == AnimationMode.Reverse) {
            mIndex = mSpriteNames.Count - 1;
        } else {
            mIndex = 0;
        }
    }

    /// <summary>
    /// Shows frame 0 whatever the mode but leaves mIndex alone, so Play(false) continues from where
    /// the animation was.
    /// </summary>
    public void Stop() {
        if (mSpriteNames.Count > 1 && Application.isPlaying) {
            reverse = false;
            enabled = false;
            mSprite.spriteName = mSpriteNames[0];
            mSprite.MakePixelPerfect();
        }
    }

    public void Play(bool reset) {
        if (reset) Reset();
        enabled = true;
    }
}
