// Stand-in-only (no Unity counterpart): the player loop that the host program and the tests drive frame by
// frame. One Step(): Time advances; Start for enabled behaviours not yet started; FixedUpdate; trigger messages;
// input messages; Update; coroutines waiting on null / WaitForSeconds / WaitWhile / Coroutine /
// CustomYieldInstruction; the Updating event (DOTween, SuperInvoke); LateUpdate; coroutines waiting on
// WaitForEndOfFrame / WaitForFixedUpdate; pending scene loads and unloads advance; pending Destroy()s are
// carried out.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private const float DefaultDeltaTime = 1f / 60f;

        private static float s_DeltaTime = DefaultDeltaTime;
        private static bool s_QuitRequested;
        private static string s_PersistentDataPath;
        private static readonly Dictionary<string, Action> s_SceneBuilders = new Dictionary<string, Action>();
        internal static bool s_InEndOfFrame;

        /// <summary>Seconds per frame (default 1/60).</summary>
        public static float DeltaTime
        {
            get { return s_DeltaTime; }
            set { s_DeltaTime = value; }
        }

        /// <summary>Set by Application.Quit().</summary>
        public static bool QuitRequested
        {
            get { return s_QuitRequested; }
        }

        /// <summary>
        /// Scene name -> code that fills the scene as it loads (stand-in for scene files); absent = empty scene.
        /// New objects go to that scene; like objects read from a scene file, they get Awake / OnEnable when the
        /// builder has returned, before sceneLoaded fires.
        /// </summary>
        public static Dictionary<string, Action> SceneBuilders
        {
            get { return s_SceneBuilders; }
        }

        /// <summary>
        /// Application.persistentDataPath. Defaults to the environment variable UNITY_PERSISTENT_DATA_PATH, else
        /// ~/.local/share/AlroVia/RoadTrip; tests set their own. The folder is created when read.
        /// </summary>
        public static string PersistentDataPath
        {
            get
            {
                if (string.IsNullOrEmpty(s_PersistentDataPath))
                {
                    s_PersistentDataPath = Application.DefaultPersistentDataPath();
                }
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; }
        }

        /// <summary>Raised every frame after FixedUpdate, before MonoBehaviour.Update: input messages.</summary>
        internal static event Action BeforeUpdate;

        /// <summary>Raised every frame after MonoBehaviour.Update, before LateUpdate.</summary>
        internal static event Action Updating;

        /// <summary>Raised by Reset(): each stand-in with static state clears it here.</summary>
        internal static event Action Resetting;

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.Advance(s_DeltaTime);

            RunStarts();
            RunMessage("FixedUpdate");
            Physics2D.SendTriggerEnters();
            BeforeUpdate?.Invoke();
            RunMessage("Update");
            Coroutines.UpdatePass();
            RaiseUpdating();
            RunMessage("LateUpdate");

            s_InEndOfFrame = true;
            try
            {
                Coroutines.EndOfFramePass();
            }
            finally
            {
                s_InEndOfFrame = false;
            }

            SceneManagement.SceneManager.AdvanceOperations();
            Engine.ProcessPendingDestroys();
        }

        /// <summary>Runs n frames, stopping early once Application.Quit() has been called.</summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                if (s_QuitRequested)
                {
                    return;
                }
                Step();
            }
        }

        /// <summary>Steps until done() is true (checked before each frame); false if maxFrames ran out first or the game quit.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames = 100000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done())
                {
                    return true;
                }
                if (s_QuitRequested)
                {
                    return false;
                }
                Step();
            }
            return done();
        }

        /// <summary>Destroys all objects, unloads the scenes (back to the one loaded scene "main"), clears static state.</summary>
        public static void Reset()
        {
            Engine.DestroyAll();
            Coroutines.Clear();
            SceneManagement.SceneManager.Reset();
            Time.Reset();
            Debug.Reset();
            Screen.Reset();
            QualitySettings.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            Physics2D.Reset();
            s_SceneBuilders.Clear();
            s_DeltaTime = DefaultDeltaTime;
            s_QuitRequested = false;
            s_InEndOfFrame = false;
            var resetting = Resetting;
            if (resetting != null)
            {
                foreach (Action handler in resetting.GetInvocationList())
                {
                    try
                    {
                        handler();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        internal static void RequestQuit()
        {
            s_QuitRequested = true;
        }

        private static void RunStarts()
        {
            // Objects created by a Start get their own Start in the same pass, like Unity.
            for (int round = 0; round < 100; round++)
            {
                bool any = false;
                foreach (var component in Engine.ComponentsSnapshot())
                {
                    if (component.IsAlive && component.m_OnEnableCalled && !component.m_Started)
                    {
                        component.m_Started = true;
                        any = true;
                        Messages.Send(component, "Start");
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        private static void RunMessage(string message)
        {
            foreach (var component in Engine.ComponentsSnapshot())
            {
                if (component.IsAlive && component.m_OnEnableCalled && component.m_Started)
                {
                    Messages.Send(component, message);
                }
            }
        }

        private static void RaiseUpdating()
        {
            var updating = Updating;
            if (updating == null)
            {
                return;
            }
            foreach (Action handler in updating.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
