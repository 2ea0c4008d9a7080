/*
 * Builds one AudioSource per clip in the Audio/SoundMerge resources folder, all on a single
 * persistent GameObject, and sorts them into music, glass-crash, combo and per-SoundType pools
 * that the play methods draw from. Init must run before the play methods, because they read only
 * the pools it fills. Init loads the volumes from ObscuredPrefs. Changes to the public fields
 * reach the sources only when RefreshVolumes or SaveAndRefreshVolumes runs. Sound types that fire
 * often get extra sources so that copies of a clip can overlap.
 */
using Assets.Game.Enums;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Game.Helpers
{
    public static class AudioHelper
    {
        /// <summary>
        /// Applied as-is to every non-music source by RefreshVolumes, so changing it alone has no
        /// audible effect until that runs.
        /// </summary>
        public static float SoundVolume = 0.5f;
        /// <summary>
        /// Music plays 0.35 below this value, floored at 0.
        /// </summary>
        public static float MusicVolume = 0.5f;

        static Dictionary<SoundType, List<AudioSource>> _sounds = new Dictionary<SoundType, List<AudioSource>>();
        static List<AudioSource> _combos = new List<AudioSource>();
        static List<AudioSource> _glasses = new List<AudioSource>();
        static List<AudioSource> _musics = new List<AudioSource>();

        static System.Random _rnd = new System.Random();

        private static AudioSource _questPointsUp;
        private static GameObject _audioObject;

        static DateTime _prevPlayTime;
        static int _currentIndex;
        

        /// <summary>
        /// Persists both volumes, then pushes them to the live sources; RefreshVolumes alone does
        /// not save.
        /// </summary>
        public static void SaveAndRefreshVolumes()
        {
            ObscuredPrefs.SetFloat("SoundVolume", SoundVolume);
            ObscuredPrefs.SetFloat("MusicVolume", MusicVolume);
            ObscuredPrefs.Save();

            RefreshVolumes();
        }

        public static void RefreshVolumes()
        {
            
            foreach (var p in _combos)
                p.volume = SoundVolume;

            foreach (var p in _glasses)
                p.volume = SoundVolume;

            foreach (var p in _sounds)
                foreach (var a in p.Value)
                    a.volume = SoundVolume;

            // Music stays quieter than the stored setting: a setting of 0.5 plays at 0.15, and any
            // setting of 0.35 or below is silent.
            foreach (var m in _musics)
                m.volume = Math.Max(0, MusicVolume - 0.35f);
        }

        public static void PlayQuestPointsStart()
        {
            // The isPlaying check keeps a repeated call from restarting the looped clip from its
            // beginning.
            if (_questPointsUp != null && !_questPointsUp.isPlaying)
            {
                _questPointsUp.Play();
            }
        }

        public static void PlayQuestPointsEnd()
        {
            if (_questPointsUp != null)
            {
                _questPointsUp.Stop();
            }
        }

        public static void Init()
        {
            // Clearing the pools and destroying the previous AudioSystem object lets Init run
            // again without doubling the sources.
            _sounds.Clear();
            _combos.Clear();
            _glasses.Clear();
            _musics.Clear();

            if (_audioObject != null)
                UnityEngine.Object.Destroy(_audioObject);

            _audioObject = new GameObject("AudioSystem");
            UnityEngine.Object.DontDestroyOnLoad(_audioObject);

            SoundVolume = ObscuredPrefs.GetFloat("SoundVolume", 0.5f);
            MusicVolume = ObscuredPrefs.GetFloat("MusicVolume", 0.5f);

            foreach (var p in LoadAllClips())
            {
                AudioSource current = _audioObject.AddComponent<AudioSource>();
                current.clip = p;
                // The checks run in this order, so an exact Fon name becomes looped music, and
                // names starting with GlassCrash or Combo go to their pools before any enum parse
                // is tried.
                if (p.name == SoundType.Fon.ToString())
                {
                    current.loop = true;
                    _musics.Add(current);
                }
                else if (p.name.StartsWith("GlassCrash"))
                {
                    _glasses.Add(current);
                }
                else if (p.name.StartsWith(SoundType.Combo.ToString()))
                {
                    _combos.Add(current);
                }
                else
                {
                    // A clip whose name is not a SoundType member, or repeats a type already
                    // registered, throws in Parse or Add and is skipped by the empty catch; its
                    // AudioSource stays on the object unregistered.
                    try
                    {
                        var type = (SoundType)Enum.Parse(typeof(SoundType), p.name);

                        var sources = new List<AudioSource>();
                        sources.Add(current);
                        _sounds.Add(type, sources);

                        // Extra copies let a frequent sound overlap itself: Hit ends with 1 + 5 =
                        // 6 sources and NextFloor with 4, while every other type keeps one.
                        int multyCount = 0;
                        switch (type)
                        {
                            case SoundType.QuestPointsUp:
                                _questPointsUp = current;
                                _questPointsUp.loop = true;
                                break;
                            case SoundType.NextFloor:
                                multyCount = 3;
                                break;
                            case SoundType.Hit:
                            case SoundType.Boom:
                            case SoundType.ElectroBoom:
                            case SoundType.BombBoom:
                            case SoundType.HitEmpty:
                                multyCount = 5;
                                break;
                        }

                        for (int i = 0; i < multyCount; i++)
                        {
                            current = _audioObject.AddComponent<AudioSource>();
                            current.clip = p;
                            sources.Add(current);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // The new sources must receive the loaded settings here.
            RefreshVolumes();
        }

        public static void BeginMusic()
        {
            if (_musics.Count > 0)
                _musics[0].Play();
        }

        static AudioClip[] LoadAllClips()
        {
            return Resources.LoadAll<AudioClip>("Audio/SoundMerge");
        }

        /// <summary>
        /// Plays at most one glass-crash clip per call, and none while any crash is still early in
        /// its clip.
        /// </summary>
        public static void PlayGlassCrash()
        {
            if (_glasses.Count == 0)
                return;

            for (int i = 0; i < _glasses.Count; i++)
            {
                var current = _glasses[i];

                if (current.isPlaying)
                {
                    // clip.length / 2.2 is about 45% of the clip: for a 2.2 s clip, a source at
                    // 0.5 s blocks the call, while one past 1.0 s does not.
                    if (current.time < current.clip.length / 2.2f)
                        return;
                }
            }

            // The random start spreads plays across the variants. If the chosen source is busy,
            // the two loops below scan from start to the end and then wrap round from 0, so
            // nothing plays if every source is busy.
            int start = _rnd.Next(0, _glasses.Count);
            var currentGlass = _glasses[start];
            if (!currentGlass.isPlaying)
            {
                currentGlass.Play();
                return;
            }

            for (int i = start; i < _glasses.Count; i++)
            {
                var current = _glasses[i];

                if (current.isPlaying)
                    continue;

                current.Play();
                return;
            }

            for (int i = 0; i < start; i++)
            {
                var current = _glasses[i];

                if (current.isPlaying)
                    continue;

                current.Play();
                break;
            }
        }

        /// <summary>
        /// Plays the first idle source of the type. If every copy is busy (all 6 for Hit), the call
        /// is dropped, and types with no loaded clip are ignored.
        /// </summary>
        public static void PlaySound(SoundType type)
        {
            if (!_sounds.ContainsKey(type))
                return;

            var sources = _sounds[type];

            for (int i = 0; i < sources.Count; i++)
            {
                var current = sources[i];

                if (current.isPlaying)
                    continue;

                current.Play();
                break;
            }
        }

        /// <summary>
        /// comboIndex 1 maps to the first combo source, and indexes wrap: with 3 combos, comboIndex
        /// 4 plays slot 0 again. Play is called even if that source is already playing, which
        /// restarts it.
        /// </summary>
        public static void PlayCombo(int comboIndex)
        {
            _combos[(comboIndex - 1) % _combos.Count].Play();
        }
    }
}
