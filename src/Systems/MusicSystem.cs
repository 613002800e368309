/*
 * Plays background music on one AudioSource: a single menu track or a random gameplay clip.
 * PlayingNow tracks which kind is playing. Awake applies the saved MusicEnabled setting and starts
 * the menu track, so GameController.Instance must already exist when this component wakes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BRARIVEL.FaceGuess.Systems
{
    [RequireComponent(typeof(AudioSource))]
    public class MusicSystem : MonoBehaviour
    {
        [SerializeField] private AudioClip  _menuMusic      = null;
        [SerializeField] private AudioSource _audioSource   = null;

        [SerializeField] private List<AudioClip> _gameplayClips = new List<AudioClip>();
            
        public MusicType PlayingNow { get; private set; } = MusicType.None;
        /// <summary>
        /// Write-only: it sets the mute flag on the source, and the current mute state cannot be
        /// read back through this property.
        /// </summary>
        public bool Mute { set => _audioSource.mute = value; }
        public bool IsPlaying => _audioSource.isPlaying;
            
        private void Awake()
        {
            Mute = !GameController.Instance.gameData.MusicEnabled;
            PlayMenu();
        }

        public void PlayMenu()
        {
            _audioSource.clip       = _menuMusic;
            _audioSource.Play();
            PlayingNow              = MusicType.Menu;
        }
            
        public void PlayGameplay()
        {
            // An empty clip list gives index 0 and throws. Picks are independent, so the same clip
            // can play twice in a row.
            _audioSource.clip       = _gameplayClips[Random.Range(0, _gameplayClips.Count)];
            _audioSource.Play();
            PlayingNow              = MusicType.Gameplay;
        }
            
        public void Play(int idx)
        {
        }

        public void Pause()
        {
            PlayingNow              = MusicType.None;
            _audioSource.Pause();
        }
            
        public void Resume()
        {
            _audioSource.UnPause();
            // Resume always reports Gameplay, even if the paused track was the menu music.
            PlayingNow              = MusicType.Gameplay;
        }

        public void SetVolume(float volume)
        {
            _audioSource.volume = volume;
        }
            
        public enum MusicType
        {
            None,
            Menu,
            Gameplay
        }
    }
}
