// Stand-in for the Unity engine's UnityEvent, the callback lists that scenes wire to scripts.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        Action listeners;
        public void AddListener(UnityAction call) => listeners += () => call();
        public void Invoke() => listeners?.Invoke();
    }
}
