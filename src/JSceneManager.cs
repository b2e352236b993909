/*
 * Switches between child scene objects by activating one and deactivating the others. On Awake the
 * manager indexes every JScene below it, inactive ones included, by GameObject name and
 * deactivates all but StartScene. ChangeScene then hides the active scene and shows the requested
 * one. The active scene is the static JScene.Current, which a scene also claims for itself
 * whenever it becomes enabled.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Zensator
{
	public class JScene : MonoBehaviour
	{
		public static JScene Current;

		public string Name
		{
			get { return this.gameObject.name; }
			set { this.gameObject.name = value; }
		}

		/// <summary>
		/// Any enable, including one done outside the manager, makes this scene Current.
		/// </summary>
		public virtual void OnEnable()
		{
			Current = this;
		}

		public virtual void OnDisable()
		{

		}
	}

	public class JSceneManager : MonoBehaviour
	{
		public static JSceneManager Instance;

		public IDictionary<string, JScene> Scenes { get { return _scenes; } }
		public JScene ActiveScene {
			get { return JScene.Current; }
			set { JScene.Current = value; }
		}
		public JScene StartScene { get { return _startScene; } }

		protected JScene _startScene;

		public IDictionary<string, JScene> _scenes = new Dictionary<string, JScene>();

		public void Awake()
		{
			Instance = this;

			collect_scenes();
		}

		public virtual void Start()
		{
			if (StartScene != null)
				ChangeScene(StartScene).WrapErrors();
		}

		public void AddScene(JScene scene)
		{
			// Keyed by GameObject name; a second scene with the same name replaces the first.
			_scenes[scene.Name] = scene;
		}
        public void RemoveScene(JScene scene)
        {
            if(null == scene)
            {
                return;
            }
            _scenes.TryRemove(scene.Name);
            GameObject.Destroy(scene.gameObject);
        }
		public JScene FindScene(string key)
		{
			JScene ret;
			// Leaves ret null when the name is not registered.
			_scenes.TryGetValue(key, out ret);

			return ret;
		}

		public JScene GetFirstScene()
		{
			return _scenes.Values.FirstOrDefault();
		}

		protected void collect_scenes()
		{
			var scens = GetComponentsInChildren<JScene>(true);
			foreach (var item in scens)
			{
				AddScene(item);
			}

			foreach (var item in _scenes.Values)
			{
				// When StartScene is null, every collected scene is deactivated.
				if (StartScene == item)
					continue;

				item.gameObject.SetActive(false);
			}
		}

		public async Task<bool> ChangeScene(string scene_name,
			Action fun_changed = null,
			Action<float> fun_progress = null, bool use_fade = false)
		{
			return await ChangeScene(FindScene(scene_name), fun_changed, fun_progress, use_fade);
		}

		public async Task<bool> ChangeScene<T>(Action fun_changed = null,
			Action<float> fun_progress = null, bool use_fade = false) where T : JScene
		{
			// Looks the scene up by type name, so its GameObject must be named after its class.
			return await ChangeScene(typeof(T).Name, fun_changed,fun_progress, use_fade);
		}

		public async Task<bool> ChangeScene(JScene scene,
			Action fun_changed = null,
			Action<float> fun_progress = null, bool use_fade = false)
		{
            if(null == scene)
            {
                JLogger.WriteError("NULL scene");
				return false;
            }

			// Re-selecting the active scene only makes sure it is visible, then reports false
			// without calling fun_changed.
			if (ActiveScene == scene)
			{
				ActiveScene.gameObject.SetActive(true);
				return false;
			}

			if (ActiveScene != null)
					ActiveScene.gameObject.SetActive(false);

			ActiveScene = scene;

			if (scene != null)
			{
				scene.gameObject.SetActive(true);
			}

            // The method has no await, so it runs to completion synchronously and returns an
            // already finished task.
            fun_changed?.Invoke();

			return true;
		}
	}
}
