/*
 * Plays named clips through a pool of five audio sources, with an on/off setting kept in player
 * prefs. The pool stays in most-recently-used order: a free source is taken first, and when all
 * five are busy the least recently used one is stopped and reused. Each source that plays is moved
 * to the front of the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Library.Common
{
    public class SoundPlayer: MonoBehaviour
    {
        public const string PrefName = "SoundPlayer_enabled";
        [SerializeField]
        private AudioClip[] _clips;
        private bool _enabled;
        private List<AudioSource> _sources = new List<AudioSource>();

        private void Awake()
        {
            // A component whose Context is marked redundant creates no sources and does not read
            // the setting.
            if (GetComponent<Context>().Redundant)
                return;
            // With no stored value, the default of 1 leaves sound on.
            _enabled = PlayerPrefs.GetInt(PrefName, 1) == 1;
            for (var i = 0; i < 5; i++)
                _sources.Add(gameObject.AddComponent(typeof(AudioSource)) as AudioSource);
        }

        public void PlaySound(string soundName, float volume = 0.5f)
        {
            if (_enabled)
            {
                try
                {
                    var source = GetSource();
                    if (source.isPlaying)
                    {
                        source.Stop();
                    }
                    // If no clip matches the name, the source is given a null clip.
                    source.clip = _clips.FirstOrDefault(clip => clip.name.Equals(soundName));
                    source.Play();
                    OnSourceUsed(source);
                }
                catch (System.Exception e)
                {
                    // Failures are logged as warnings, so a bad call never reaches the caller.
                    Debug.LogWarning(e.Message);
                }
            }
        }

        private AudioSource GetSource()
        {
            foreach (var source in _sources)
            {
                if (!source.isPlaying)
                    return source;
            }
            // The last entry is the least recently used source, because OnSourceUsed moves each
            // played source to index 0.
            return _sources.Last();
        }

        private void OnSourceUsed(AudioSource source)
        {
            if (_sources[0] != source)
            {
                _sources.Remove(source);
                _sources.Insert(0, source);
            }
        }

        /// <summary>
        ///	Enables/disables sounds.
        /// </summary>
        /// <param name='enabled'>
        /// Parameter determines enable or disable.
        /// </param>
        public void SetEnabled(bool enabled)
        {
            _enabled = enabled;
            PlayerPrefs.SetInt(PrefName, enabled ? 1 : 0);
            PlayerPrefs.Save();
            
            // Turning sound off also stops anything playing; turning it on does not resume.
            if (!enabled) StopPlayingSounds();
        }
        
        /// <summary>
        ///	Determines the current state of sound.
        /// </summary>
        /// <returns>
        /// The enabled state of sound.
        /// </returns>
        public bool IsEnabled()
        {
            return _enabled; 
        }

        /// <summary>
        /// Stop playing sounds.
        /// </summary>
        public void StopPlayingSounds()
        {
            foreach (var source in _sources)
            {
                if (source.isPlaying)
                    source.Stop();
            }
        }
    }
}
