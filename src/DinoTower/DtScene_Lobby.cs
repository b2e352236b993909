/*
 * Lobby scene that records itself as Instance on Awake and, when enabled, shows the window
 * manager's lobby window if one exists.
 */
namespace Zensator.DinoTower
{
    public class DtScene_Lobby : JScene
    {
        public static DtScene_Lobby Instance;

        public void Awake()
        {
            Instance = this;
        }

        public override void OnEnable()
        {
            base.OnEnable();

            DtWindow_Lobby window = JSingleton<DtWindowManager>.Instance.Lobby;

            if (null != window)
                window.gameObject.SetActive(true);
        }

        public override void OnDisable()
        {
            base.OnDisable();
        }
    }
}
