// Test helper: a fresh scene for each test (objects, prefs, input actions, time scale) and the log it prints.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Oblerio.Tests
{
    /// <summary>
    /// Base class for the tests: the constructor resets the engine, PlayerPrefs and input actions
    /// before capturing log messages, and Dispose detaches the handler before resetting again.
    /// </summary>
    public abstract class Scene : IDisposable
    {
        /// <summary>
        /// Holds only the condition text of each message, without stack or type, in the order
        /// logged.
        /// </summary>
        protected readonly List<string> Log = new List<string>();

        protected Scene()
        {
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            PlayerInput.actions.Clear();
            // Attached after the resets, so anything logged while resetting stays out of Log.
            Application.logMessageReceived += OnLog;
        }

        void OnLog(string condition, string stack, LogType type)
        {
            Log.Add(condition);
        }

        public void Dispose()
        {
            // Detached first so this instance's list stops growing once the next test starts.
            Application.logMessageReceived -= OnLog;
            Engine.Reset();
        }

        protected static T Add<T>() where T : Component
        {
            // The new object is named after the component type.
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }

        protected static void Frames(int count)
        {
            Engine.Frames(count);
        }
    }
}
