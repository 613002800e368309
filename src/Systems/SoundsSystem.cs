/*
 * Plays short clips on a set of AudioSources picked by channel index. Mute applies to all of them.
 * Awake applies the saved AudioEnabled setting, so GameController.Instance must already exist.
 */
using UnityEngine;

namespace BRARIVEL.FaceGuess.Systems
{
    [RequireComponent(typeof(AudioSource))]
    public class SoundsSystem : MonoBehaviour
    {
        [SerializeField] private AudioSource[]   _audioSources =  null;

        public bool Mute
        {
            set
            {
                foreach (AudioSource audioSource in _audioSources)
                    audioSource.mute = value;
            }
        }
        
        private void Awake()
        {
            Mute = !GameController.Instance.gameData.AudioEnabled;
        }
        public void Play(AudioClip clip, int channel = 0)
        {
            // The channel must be a valid index into _audioSources. Playing a new clip on a busy
            // channel stops whatever that channel was playing.
            _audioSources[channel].clip = clip;
            _audioSources[channel].Play();
        }
        public void Stop(int channel = 0)
        {
            _audioSources[channel].Stop();
        }
    }
}
