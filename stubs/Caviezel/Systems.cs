// Replacement for the Caviezel framework's messenger, save and sound systems; the sound device is a stand-in that prints what plays.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using Caviezel.Core;
using UnityEngine;

namespace Caviezel.Generic
{
    public interface IObserver<T>
    {
        void ReceiveMessage(T message);
    }

    public class Messenger
    {
        private readonly List<object> m_observers = new List<object>();

        public void AddObserver<T>(IObserver<T> observer)
        {
            m_observers.Add(observer);
        }

        public void SendMessage<T>(T message)
        {
            foreach (var observer in m_observers.ToArray())
            {
                (observer as IObserver<T>)?.ReceiveMessage(message);
            }
        }
    }
}

namespace Caviezel.Audio
{
    public class SfxManager
    {
        private readonly HashSet<string> m_playing = new HashSet<string>();
        private float m_volume = 1;

        public float Volume
        {
            get { return m_volume; }
            set
            {
                m_volume = value;
                Console.WriteLine("sound: volume " + value);
            }
        }

        public void PlaySound(string name, int loops, float delay, bool isMusic, Action onFinished)
        {
            // Loops of -1 play until stopped; nothing here stops a sound.
            m_playing.Add(name);
            Console.WriteLine("sound: " + name + " plays, loops " + loops);
        }

        public bool IsSoundPlaying(string name)
        {
            return m_playing.Contains(name);
        }
    }

    public class AudioSystem : BaseSystem
    {
        private readonly SfxManager m_sfxManager = new SfxManager();

        public T GetManager<T>() where T : class
        {
            return m_sfxManager as T;
        }
    }
}

namespace Caviezel.Serialization
{
    public class GamePersisters : BaseSystem
    {
        // The save file, set like an inspector value.
        public string m_savePath = "save.json";

        private readonly Dictionary<string, object> m_persisters = new Dictionary<string, object>();

        public T GetPersister<T>() where T : new()
        {
            string key = typeof(T).Name;
            if (!m_persisters.TryGetValue(key, out object persister))
            {
                JsonNode saved = File.Exists(m_savePath) ? JsonNode.Parse(File.ReadAllText(m_savePath))[key] : null;
                persister = saved != null ? saved.Deserialize<T>() : new T();
                m_persisters[key] = persister;
            }
            return (T)persister;
        }

        public void SaveAll()
        {
            File.WriteAllText(m_savePath, JsonSerializer.Serialize(m_persisters));
        }
    }
}
