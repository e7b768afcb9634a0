/*
 * Holds the game's sound clips as static fields, all loaded together the first time the class is
 * used and then shared by every caller.
 */
using Game.Util;
using UnityEngine;

namespace Fly.Render
{
    /// <summary>
    /// The sound effects, loaded once.
    /// </summary>
    public class EffectStore
    {
        /// <summary>
        /// Paths are under Resources and have no extension; a path with no resource leaves its
        /// field null.
        /// </summary>
        public static readonly AudioClip AUDIO_FAILURE = ResourceLoader.Load<AudioClip>("Audio/failure");
        public static readonly AudioClip AUDIO_VICTORY = ResourceLoader.Load<AudioClip>("Audio/victory");
        public static readonly AudioClip AUDIO_SCORE_CHANGE = ResourceLoader.Load<AudioClip>("Audio/score_change");
        public static readonly AudioClip AUDIO_SHOW_STAR = ResourceLoader.Load<AudioClip>("Audio/show_star");
        public static readonly AudioClip AUDIO_PLANE_FLY = ResourceLoader.Load<AudioClip>("Audio/plane_fly");
        public static readonly AudioClip AUDIO_SHOW_LINE = ResourceLoader.Load<AudioClip>("Audio/show_line");
        public static readonly AudioClip AUDIO_TOKEN_COLLECT = ResourceLoader.Load<AudioClip>("Audio/token_collect");
    }
}
