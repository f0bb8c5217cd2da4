/*
 * Plays audio clips on child GameObjects of the SoundManager, one AudioData per object, kept in a
 * list searched by name. Reused entries serve looping or repeated sounds, while one-shot sounds
 * get a fresh object destroyed after 3 s so overlapping plays do not cut each other off. Names
 * containing "SE/" count as sound effects, which StopAllBGM leaves playing. Release destroys every
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Valmevia
{
    public class AudioData
    {
        public string name;
        private AudioSource audioSource;
        private AudioClip audioClip;
        private GameObject audioGo;

        /// <summary>
        /// Creates the child object at world origin under the SoundManager and loads the clip
        /// through ResourcesManager with the "Art/Music/" path argument. The clip is assigned but
        /// not played.
        /// </summary>
        public AudioData(string name)
        {
            if (audioGo == null)
            {
                audioGo = new GameObject(name);
                //设置所属的GameObject
                audioGo.transform.SetParent(MonoSingleton<SoundManager>.Instance.transform, false);
                //设置位置
                audioGo.transform.position = Vector3.zero;
                //添加音频
                audioSource = audioGo.AddComponent<AudioSource>();
                //加载音频
                audioClip = Singleton<ResourcesManager>.Instance.GetResource<AudioClip>(name, "Art/Music/");
                //设置音频剪辑
                audioSource.clip = audioClip;
            }
        }

        public GameObject AudioGo
        {
            get { return audioGo; }
        }

        public void SetLoop(bool isLoop)
        {
            audioSource.loop = isLoop;
        }

        public void Play()
        {
            // Does nothing if the clip is already playing, so a repeated call does not restart it.
            if (audioSource != null && audioSource.isPlaying == false)
            {
                audioSource.Play();
            }
        }

        public void Stop()
        {
            if (audioSource != null && audioSource.isPlaying == true)
            {
                audioSource.Stop();
            }
        }

        public void Release()
        {
            audioClip = null;
            if (audioGo != null)
            {
                // Destroy takes effect at the end of the frame, so until then AudioGo is still
                // non-null.
                Object.Destroy(audioGo);
            }
        }
    }

    public class SoundManager : MonoSingleton<SoundManager>
    {
        private AudioListener audioListener;
        //管理音效的数组
        private readonly List<AudioData> audioList = new List<AudioData>();

        /// <summary>
        /// Adds an AudioListener to this object before the base initialization runs.
        /// </summary>
        public override void Initialize()
        {
            if (audioListener == null)
            {
                this.gameObject.AddComponent<AudioListener>();
            }
            base.Initialize();
        }

        #region 播放和停止音乐的接口
        public void StopAudio(string audioName)
        {
            AudioData audioItem = GetAudioData(audioName);
            if (audioItem == null)
            {
                return;
            }
            audioItem.Stop();
        }

        public void StopAllAudio()
        {
            foreach (var item in audioList)
            {
                item.Stop();
            }
        }

        public void StopAllBGM(string exception)
        {
            foreach(var item in audioList)
            {
                // Stops every entry except the one named exception and any with "SE/" in the name,
                // so skill sounds such as "SE/skill_Fire" keep playing.
                if(item.name != exception && !item.name.Contains("SE/"))
                {
                    item.Stop();
                }
            }
        }

        /// <summary>
        /// isRepeat true reuses or creates one shared entry. false always creates a new object, so
        /// two quick casts of the same skill play on two separate objects.
        /// </summary>
        public void PlayAudio(string audioName, bool isRepeat)
        {
            AudioData audioItem;
            // 如果可以重复播放，则用原来实例化的音频物体播放；如果不重复播放，则动态实例化新的音频物体去播放。
            if (isRepeat)
            {
                audioItem = GetAudioData(audioName);
                if (audioItem == null)
                {
                    audioItem = CreateAudioData(audioName);
                }
            }
            else
            {
                audioItem = CreateAudioData(audioName);
                // Destroying the object after 3 s bounds a one-shot's lifetime, so any clip longer
                // than that is cut off.
                Object.Destroy(audioItem.AudioGo, 3f);
            }
            audioItem.Play();
        }

        /// <summary>
        /// Behaves the same as PlayAudio with isRepeat true.
        /// </summary>
        public void PlayAudio(string audioName)
        {
            AudioData audioItem = GetAudioData(audioName);
            if (audioItem == null)
            {
                audioItem = CreateAudioData(audioName);
            }
            audioItem.Play();
        }

        public void PlayAudioLoop(string audioName)
        {
            AudioData audioItem = GetAudioData(audioName);
            if (audioItem == null)
            {
                audioItem = CreateAudioData(audioName);
            }
            // Looping is set on the shared entry and stays set for later plays of that name.
            audioItem.SetLoop(true);
            audioItem.Play();
        }

        private AudioData CreateAudioData(string audioName)
        {
            // Entries whose object is gone (one-shots after their 3 s) are dropped first.
            audioList.RemoveAll(item => item.AudioGo == null);
            AudioData newAudioItem = new AudioData(audioName);
            // The constructor does not store the name, so it is set here for GetAudioData to
            // match.
            newAudioItem.name = audioName;
            audioList.Add(newAudioItem);
            return newAudioItem;
        }

        /// <summary>
        /// Linear search; the first entry with a matching name whose object still exists wins.
        /// </summary>
        public AudioData GetAudioData(string audioName)
        {
            for (int i = 0; i < audioList.Count; i++)
            {
                if (audioList[i].name == audioName && audioList[i].AudioGo != null)
                {
                    return audioList[i];
                }
            }
            return null;
        }
        #endregion

        private void ClearAudioData()
        {
            // Releases each entry's object but leaves the entries themselves in the list.
            for (int i = 0; i < audioList.Count; i++)
            {
                audioList[i].Release();
            }
        }

        public override void Release()
        {
            ClearAudioData();
            base.Release();
        }
    }
}
