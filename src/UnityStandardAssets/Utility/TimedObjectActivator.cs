/*
 * Runs a list of timed actions set up in the inspector. At Awake each entry is dispatched by its
 * action: activation, deactivation and reload each wait out their delay in a coroutine, and
 * destruction is handed to Destroy with the same delay. All entries start together, so each delay
 * counts from Awake and not from the previous entry.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityStandardAssets.Utility
{
    public class TimedObjectActivator : MonoBehaviour 
    {
        public enum Action
        {
			Activate,
            Deactivate,
            Destroy,
            ReloadLevel,
            Call
        }

        [System.Serializable]
        public class Entries
        {
            public Entry[] entries;
        }

        [System.Serializable]
        public class Entry
        {
            public GameObject target;
            public Action action;
            public float delay;
        }

        public Entries entries = new Entries();

        private void Awake()
        {   
            foreach (var entry in entries.entries)
            {
                switch (entry.action)
                {
                    case Action.Activate:
                        StartCoroutine(Activate(entry));
                        break;
                    case Action.Deactivate:
                        StartCoroutine(Deactivate(entry));
                        break;
                    case Action.Destroy:
                        // Destroy counts the delay itself, so this case needs no coroutine.
                        Destroy(entry.target, entry.delay);
                        break;
                    case Action.ReloadLevel:
                        StartCoroutine(ReloadLevel(entry));
                        break;                  
                }
            }
        }


        private IEnumerator Activate(Entry entry)
        {
            // WaitForSeconds uses scaled time, so a timeScale of 0 holds the action back.
            yield return new WaitForSeconds(entry.delay);
            entry.target.SetActive(true);
        }


        private IEnumerator Deactivate(Entry entry)
        {
            yield return new WaitForSeconds(entry.delay);
            entry.target.SetActive(false);
        }

        private IEnumerator ReloadLevel(Entry entry)
        {
            yield return new WaitForSeconds(entry.delay); 
            // Loads, by name, whichever scene is first among those currently loaded.
            SceneManager.LoadScene(SceneManager.GetSceneAt(0).name);
        }
    }
}
