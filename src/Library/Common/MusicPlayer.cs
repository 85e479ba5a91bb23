/*
 * Plays named looping clips on two channels, music and ambient noise, one audio source each, with
 * an on/off setting kept in player prefs. While off, a requested clip is only set on its channel,
 * and turning music on again starts every channel that has a clip.
 */
using System.Linq;
using UnityEngine;

namespace Branovia.PotatoBaron.Library.Common
{
    public class MusicPlayer : MonoBehaviour
    {
        public const string PrefName = "MusicPlayer_enabled";
        [SerializeField]
        private AudioClip[] _clips;
        private bool _enabled;
        private AudioSource[] _sources;

        public enum Channel
        {
            Music,
            Ambient
        }

        private void Awake()
        {
            // As with SoundPlayer, a redundant Context's player creates no sources and plays nothing.
            if (GetComponent<Context>().Redundant)
                return;
            _enabled = PlayerPrefs.GetInt(PrefName, 1) == 1;
            _sources = new AudioSource[2];
            for (var i = 0; i < _sources.Length; i++)
            {
                _sources[i] = gameObject.AddComponent<AudioSource>();
                _sources[i].loop = true;
            }
        }

        /// <summary>
        /// The same clip already playing on the channel goes on, taking the new volume.
        /// </summary>
        public void PlayMusic(string musicName, Channel channel, float volume)
        {
            if (_sources == null)
                return;
            var source = _sources[(int) channel];
            var clip = _clips.FirstOrDefault(c => c.name.Equals(musicName));
            source.volume = volume;
            if (source.clip == clip && source.isPlaying)
                return;
            source.Stop();
            source.clip = clip;
            if (_enabled && clip != null)
                source.Play();
        }

        public void SetEnabled(bool enabled)
        {
            _enabled = enabled;
            PlayerPrefs.SetInt(PrefName, enabled ? 1 : 0);
            PlayerPrefs.Save();
            if (_sources == null)
                return;
            foreach (var source in _sources)
            {
                if (!enabled)
                    source.Stop();
                else if (!source.isPlaying && source.clip != null)
                    source.Play();
            }
        }

        public bool IsEnabled()
        {
            return _enabled;
        }
    }
}
