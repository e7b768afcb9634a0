using UnityEngine;

namespace Game.Render
{
    public class EffectSupport
    {
        /// <summary>
        /// Plays the clip on a new object, removed after duration seconds (the clip's length when
        /// none is given); with a duration below 0 it stays until RemoveEffect.
        /// </summary>
        public GameObject AddSound(AudioClip clip, Transform parent, float volume = 1, float? duration = null)
        {
            GameObject sound = new GameObject("Sound " + clip.name);
            sound.transform.SetParent(parent);
            AudioSource source = sound.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            float time = duration ?? clip.length;
            if (time >= 0)
            {
                Object.Destroy(sound, time);
            }
            return sound;
        }

        public void RemoveEffect(GameObject effect)
        {
            Object.Destroy(effect);
        }
    }
}
